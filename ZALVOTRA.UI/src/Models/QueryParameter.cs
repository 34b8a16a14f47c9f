namespace ZALVOTRA.Models
{
    /// <summary>
    /// One condition of a record query: the field name and the value it must have.
    /// </summary>
    public class QueryParameter
    {
        public string Name { get; }
        public object Value { get; }

        public QueryParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
