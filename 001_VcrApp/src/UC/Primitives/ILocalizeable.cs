/*
 * Contract for elements that update their displayed strings through LocalizeStrings.
 */
namespace VcrApp.UC.Primitives
{
    public interface ILocalizeable
    {
        void LocalizeStrings();
    }
}
