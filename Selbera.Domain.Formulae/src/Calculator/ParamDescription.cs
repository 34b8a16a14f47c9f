namespace Selbera.Domain.Formulae.Calculator
{
	/// <summary>
	/// Values are fixed after construction, since both setters are private and only the constructor
	/// assigns them.
	/// </summary>
	public class ParamDescription
	{
		string _description = string.Empty;

		public string Description
		{
			get { return _description; }
			private set { _description = value; }
		}

		double _paramValue = double.NaN;

		public double ParamValue
		{
			get { return _paramValue; }
			private set { _paramValue = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ParamDescription"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="paramV">The param V.</param>
		public ParamDescription(string description, double paramV)
		{
			// A null description is stored as null, replacing the empty default.
			Description = description;
			ParamValue = paramV;
		}
	}
}
