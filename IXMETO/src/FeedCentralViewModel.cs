/*
 * Holds account and per-sport feed state for binding: each property setter stores its value in a
 * private backing field and then raises PropertyChanged with that property's name, so any bound
 * view refreshes. Properties are independent; no setter reads or changes another property.
 */
using System.ComponentModel;

namespace IXMETO
{
    public class FeedCentralViewModel : INotifyPropertyChanged
    {
        public string AccountTypeName
        {
            get { return _AccountTypeName; }
            // The event is raised after the store on every set, even when the value is unchanged,
            // and only if a handler is attached. The name is a string literal, so renaming a
            // property without updating it breaks name-matched listeners.
            set { _AccountTypeName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AccountTypeName")); }
        }

        public bool IsPremiumAccount
        {
            get { return _IsPremiumAccount; }
            set { _IsPremiumAccount = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsPremiumAccount"));}
        }

        public bool IsNFLFeedEnabled
        {
            get { return _IsNFLFeedEnabled; }
            set { _IsNFLFeedEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsNFLFeedEnabled"));}
        }

        public bool IsNBAFeedEnabled
        {
            get { return _IsNBAFeedEnabled; }
            set { _IsNBAFeedEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsNBAFeedEnabled"));}
        }

        /// <summary>
        /// Prices are kept as strings and are never parsed here.
        /// </summary>
        public string PremiumUpgradePrice
        {
            get { return _PremiumUpgradePrice; }
            set { _PremiumUpgradePrice = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PremiumUpgradePrice"));}
        }

        public string NFLFeedPrice
        {
            get { return _NFLFeedPrice; }
            set { _NFLFeedPrice = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NFLFeedPrice"));}
        }

        public string NBAFeedPrice
        {
            get { return _NBAFeedPrice; }
            set { _NBAFeedPrice = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NBAFeedPrice"));}
        }

        /// <summary>
        /// Toggled state is separate from the IsNFLFeedEnabled flag, and this class does not keep
        /// the two in sync.
        /// </summary>
        public bool NFLFeedToggled
        {
            get { return _NFLFeedToggled; }
            set { _NFLFeedToggled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NFLFeedToggled"));}
        }

        public bool NBAFeedToggled
        {
            get { return _NBAFeedToggled; }
            set { _NBAFeedToggled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NBAFeedToggled"));}
        }

        /// <summary>
        /// Nothing is initialised, so the string properties start null and the bool properties
        /// start false.
        /// </summary>
        public FeedCentralViewModel()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _AccountTypeName;
        private bool _IsPremiumAccount;
        private bool _IsNFLFeedEnabled;
        private bool _IsNBAFeedEnabled;

        private string _PremiumUpgradePrice;
        private string _NFLFeedPrice;
        private string _NBAFeedPrice;

        private bool _NFLFeedToggled;
        private bool _NBAFeedToggled;
    }
}
