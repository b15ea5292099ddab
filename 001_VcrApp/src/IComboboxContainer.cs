/*
 * Contract for anything exposing a settable selected item of type T.
 */
using System.Windows.Controls;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp
{
    public interface IComboboxContainer<T>
    {
        T SelectedItem { get; set; }
    }
}
