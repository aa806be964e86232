/*
 * Holds an ID and a display name for one list entry. Each setter raises a change notification
 * under its property's name, so a bound view updates when either value changes.
 */
using Livet;

namespace VPDWX.ViewModels
{
    public class Material : NotificationObject
    {
        private string _id;
        public string ID
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged("ID");
            }
        }
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        /// <summary>
        /// The constructor assigns through the setters, so notifications are raised even while the
        /// object is being built.
        /// </summary>
        public Material(string ID, string name)
        {
            this.ID = ID;
            Name = name;
        }
    }
}
