/*
 * Holds bindable state for an exposure screen: header and status text, a select-all flag,
 * subscription and feed flags, and a list of per-player exposure records. Header, StatusMsg and
 * SelectAllChecked raise PropertyChanged only when the value changes, while HasActiveSubscription,
 * IsFeedAvailable and ExposureList raise it on every assignment. Each PlayerExposure holds indexes
 * into a list of lineup selection flags, and both selection counts are recomputed from those flags
 * on every read. LineupListUpdated is raised only when a caller invokes
 * FireLineupListUpdatedEvent.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace IXMETO
{
    public class ExposureViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string _Header;
        public string Header
        {
            set
            {
                if (_Header != value) { _Header = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Header")); }
            }
            get { return _Header; }
        }

        private string _StatusMsg;
        public string StatusMsg
        {
            set
            {
               if(_StatusMsg != value) { _StatusMsg = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StatusMsg")); }
            }
            get { return _StatusMsg; }
        }

        private bool _SelectAllChecked;
        public bool SelectAllChecked
        {
            set
            {
                if (_SelectAllChecked != value) { _SelectAllChecked = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectAllChecked")); }
            }
            get { return _SelectAllChecked; }
        }

        /// <summary>
        /// Counts the true flags in the first record's AllLineupPos only, and returns 0 for an
        /// empty list; for flags [true, false, true] it returns 2. Being computed, it raises no
        /// PropertyChanged of its own.
        /// </summary>
        public int SelectedCount
        {
            get
            {
                int selectedCount = 0;
                if (_ExposureList.Count > 0)
                    _ExposureList[0].AllLineupPos.ForEach(state => { if(state) selectedCount++;  });
                return selectedCount;
            }
        }

        private bool _HasActiveSubscription = false;
        public bool HasActiveSubscription
        {
            set { _HasActiveSubscription = value;  PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasActiveSubscription")); }
            get { return _HasActiveSubscription; }
        }
        private bool _IsFeedAvailable = false;
        public bool IsFeedAvailable
        {
            set { _IsFeedAvailable = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsFeedAvailable")); }
            get { return _IsFeedAvailable; }
        }
        private List<PlayerExposure> _ExposureList = new List<PlayerExposure>();
        public List<PlayerExposure> ExposureList
        {
            // Only replacing the whole list notifies listeners; adding to or removing from the
            // current list raises nothing.
            set { _ExposureList = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExposureList")); }
            get { return _ExposureList; }          
        }
        public event Action LineupListUpdated;
        public void FireLineupListUpdatedEvent()
        {
            LineupListUpdated?.Invoke();
        }
    }

    public class PlayerExposure
    {
        /// <summary>
        /// True when at least one of this player's lineup indexes is flagged in AllLineupPos.
        /// </summary>
        public bool IsSelected { get { return SelectedCount > 0; } }
        public string ID;
        public string Name;
        public string Position;
        public List<int> PlayerLineupPos;
        /// <summary>
        /// Sums the flags at this player's indexes; with PlayerLineupPos [0, 2] and AllLineupPos
        /// [true, false, false] the result is 1. An index at or beyond AllLineupPos.Count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int SelectedCount
        {
            get {
                int selectedCount = 0;
                PlayerLineupPos.ForEach(pos => { selectedCount += AllLineupPos[pos] ? 1 : 0; });
                return selectedCount;
            }
        }
        public List<bool> AllLineupPos;
        public string IsInitiator = "";
    }
}
