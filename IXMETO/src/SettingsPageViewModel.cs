/*
 * Holds user settings as bindable properties. Each setter stores the value and then raises
 * PropertyChanged with the property's name, so bound views refresh. Setters do no validation and
 * no equality check, so assigning the same value still raises the event.
 */
using System.ComponentModel;

namespace IXMETO
{
    public class SettingsPageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields start at their defaults (0 or false) until a value is assigned.
        /// </summary>
        private int _LineupUniqueness;
        public int LineupUniqueness
        {
            // The string passed to PropertyChangedEventArgs must match the property name exactly,
            // or bindings to it will not update; renaming a property means updating its string
            // too.
            set { _LineupUniqueness = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LineupUniqueness")); }
            get { return _LineupUniqueness; }
        }

        /// <summary>
        /// No range is enforced here, so zero or negative salary and count values are stored as
        /// given.
        /// </summary>
        private int _MinimumLineupTotalSalary;
        public int MinimumLineupTotalSalary
        {
            set { _MinimumLineupTotalSalary = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MinimumLineupTotalSalary")); }
            get { return _MinimumLineupTotalSalary; }
        }

        private bool _StackLineupEnabled;
        public bool StackLineupEnabled
        {
            set { _StackLineupEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StackLineupEnabled")); }
            get { return _StackLineupEnabled; }
        }

        private bool _ShowSingleGameSlates;
        public bool ShowSingleGameSlates
        {
            set { _ShowSingleGameSlates = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowSingleGameSlates")); }
            get { return _ShowSingleGameSlates; }
        }

        private int _MaxAutoSelectPlayerPoolSize;
        public int MaxAutoSelectPlayerPoolSize
        {
            set { _MaxAutoSelectPlayerPoolSize = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MaxAutoSelectPlayerPoolSize")); }
            get { return _MaxAutoSelectPlayerPoolSize; }
        }

        private bool _DebugModeEnabled;
        public bool DebugModeEnabled
        {
            set { _DebugModeEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DebugModeEnabled")); }
            get { return _DebugModeEnabled; }
        }

        /// <summary>
        /// SelectTopCount and SelectRandomCount are independent values; nothing here keeps their
        /// sum within MaxAutoSelectPlayerPoolSize.
        /// </summary>
        private int _SelectTopCount;
        public int SelectTopCount
        {
            set { _SelectTopCount = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectTopCount")); }
            get { return _SelectTopCount; }
        }

        private int _SelectRandomCount;
        public int SelectRandomCount
        {
            set { _SelectRandomCount = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectRandomCount")); }
            get { return _SelectRandomCount; }
        }               

        private bool _UserRated;
        public bool UserRated
        {
            set { _UserRated = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UserRated")); }
            get { return _UserRated; }
        }

        /// <summary>
        /// Stays null until a handler subscribes, which is why every setter invokes it through the
        /// null-conditional operator.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
