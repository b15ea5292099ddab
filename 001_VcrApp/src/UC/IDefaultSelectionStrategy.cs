/*
 * Strategy contract that maps a name to the default text to select.
 */
namespace VcrApp.UC
{
    public interface IDefaultSelectionStrategy
    {
        string GetDefaultText(string name);
    }
}
