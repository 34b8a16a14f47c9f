using PrinoTo.Windows.Mvvm;

namespace PrinoTo.Models
{
    /// <summary>
    /// A stored model: its ID, change notification, and the attributes text kept with it.
    /// </summary>
    public abstract class Entity : SimpleViewModel
    {
        private string _ID;

        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        public DateTime CreateDate { get; set; }

        /// <summary>
        /// The model's own settings as text (JSON where a model overrides it).
        /// </summary>
        public virtual string GetAttributes()
        {
            return string.Empty;
        }
    }
}
