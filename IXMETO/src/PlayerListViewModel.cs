/*
 * Holds the state a player-list view binds to: a status message, three account and feed flags, and
 * two player lists. Every setter stores the new value and then raises PropertyChanged with the
 * property's name as a string, so the view rereads that property. No setter compares old and new
 * values, so assigning the same value still notifies. LineupListUpdated is a separate signal with
 * no arguments, raised only when FireLineupListUpdatedEvent is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXMETO
{
    public class PlayerListViewModel : INotifyPropertyChanged
    {
        // Property changed event that will be subscribed to by the view
        public event PropertyChangedEventHandler PropertyChanged;

        private string _StatusMsg;
        public string StatusMsg
        {
            get
            {
                return _StatusMsg;
            }
            set
            {
                _StatusMsg = value;
                // The name string must match the property name exactly, or bound views will not
                // refresh.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StatusMsg"));
            }
        }

        private bool _IsPremiumAccount;
        public bool IsPremiumAccount
        {
            get
            {
                return _IsPremiumAccount;
            }
            set
            {
                _IsPremiumAccount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsPremiumAccount"));
            }
        }

        private bool _HasActiveSubscription;
        public bool HasActiveSubscription
        {
            get
            {
                return _HasActiveSubscription;
            }
            set
            {
                _HasActiveSubscription = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasActiveSubscription"));
            }
        }

        private bool _IsFeedAvailable;
        public bool IsFeedAvailable
        {
            get
            {
                return _IsFeedAvailable;
            }
            set
            {
                _IsFeedAvailable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsFeedAvailable"));
            }
        }

        private List<Player> _SelectedPlayerList;
        public List<Player> SelectedPlayerList
        {
            get
            {
                return _SelectedPlayerList;
            }
            set
            {
                _SelectedPlayerList = value;
                // Notification fires only when the list reference is replaced; adding or removing
                // items in the existing list raises nothing.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedPlayerList"));
            }
        }
        
        private List<Player> _PrioritizedPlayerList;
        public List<Player> PrioritizedPlayerList 
        {
            get
            {
                return _PrioritizedPlayerList;
            }
            set
            {
                _PrioritizedPlayerList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PrioritizedPlayerList"));
            }
        }

        /// <summary>
        /// Subscribers get no arguments, so they must read the lists themselves after the event.
        /// </summary>
        public event Action LineupListUpdated;
        public void FireLineupListUpdatedEvent()
        {
            // The null-conditional call makes firing with no subscribers a no-op.
            LineupListUpdated?.Invoke();
        }

        public PlayerListViewModel()
        {
        }
    }
}
