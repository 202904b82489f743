/*
 * Holds the state behind a player-priority screen: a list of prioritized players and three account
 * or feed flags, each of which raises PropertyChanged with its own name whenever it is assigned. A
 * separate LineupListUpdated event carries no data and fires only when FireLineupListUpdatedEvent
 * is called. Setters notify on every assignment, even when the value is unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXMETO
{
    public class PlayerPriorityViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event Action LineupListUpdated;
        
        /// <summary>
        /// Does nothing when no handler is attached; within this class it is the only place
        /// LineupListUpdated is raised.
        /// </summary>
        public void FireLineupListUpdatedEvent() { LineupListUpdated?.Invoke(); }

        List<Player> _PrioritizedPlayerList = new List<Player>();
        public List<Player> PrioritizedPlayerList
        {
            get { return _PrioritizedPlayerList;  }
            set
            {
                // Only replacing the whole list raises this notification; adding to or removing
                // from the existing list in place raises none.
                _PrioritizedPlayerList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PrioritizedPlayerList)));
            }
        }

        bool _IsPremiumAccount;
        public bool IsPremiumAccount
        {
            get { return _IsPremiumAccount; }
            set
            {
                _IsPremiumAccount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs (nameof(IsPremiumAccount)));
            }
        }

        bool _HasActiveSubscription;
        public bool HasActiveSubscription
        {
            get { return _HasActiveSubscription; }
            set
            {
                _HasActiveSubscription = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasActiveSubscription)));
            }
        }

        bool _IsFeedAvailable = false;
        public bool IsFeedAvailable
        {
            get { return _IsFeedAvailable; }
            set
            {
                _IsFeedAvailable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFeedAvailable)));
            }
        }
    }
}
