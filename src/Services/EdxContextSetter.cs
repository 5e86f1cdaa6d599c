using GARRALIN.DataInsight.Database.Edx.Contracts;

namespace Magellan
{
    /// <summary>
    /// Keeps the preference it is given as the EDX context's current mnemonic preference.
    /// </summary>
    public class EdxContextSetter : IEdxContextSetter
    {
        private static MnemonicPreference _currentMnemonicPreference;

        public static MnemonicPreference CurrentMnemonicPreference { get { return _currentMnemonicPreference; } }

        public void SetMnemonicPreference(MnemonicPreference preference)
        {
            _currentMnemonicPreference = preference;
        }
    }
}
