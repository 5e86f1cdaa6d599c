namespace Models.ResultsColumns
{
    /// <summary>
    /// Which columns of the results grid are shown; the host registers it.
    /// </summary>
    public interface IColumnsVisibility
    {
    }

    public class ColumnsVisibility : IColumnsVisibility
    {
    }
}
