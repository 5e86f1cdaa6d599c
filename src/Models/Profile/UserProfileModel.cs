using GARRALIN.DataInsight.Database.Edx.Contracts;

namespace Models.Profile
{
    /// <summary>
    /// The user's settings that the results screen reads and changes.
    /// </summary>
    public interface IUserProfileModel
    {
        MnemonicPreference MnemonicPreference { get; set; }
    }

    public class UserProfileModel : IUserProfileModel
    {
        private MnemonicPreference _mnemonicPreference;

        public MnemonicPreference MnemonicPreference { get { return _mnemonicPreference; } set { _mnemonicPreference = value; } }
    }
}
