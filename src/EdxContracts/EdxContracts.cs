namespace GARRALIN.DataInsight.Database.Edx.Contracts
{
    /// <summary>
    /// Which mnemonics name the series: DRI or WEFA.
    /// </summary>
    public enum MnemonicPreference
    {
        DR,
        WEFA
    }

    /// <summary>
    /// Sets values of the EDX context that other parts of the program read.
    /// </summary>
    public interface IEdxContextSetter
    {
        void SetMnemonicPreference(MnemonicPreference preference);
    }
}
