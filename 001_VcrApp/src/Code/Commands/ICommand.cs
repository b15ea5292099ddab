/*
 * Command contract with a settable owner object and a parameterless Execute.
 */
namespace VcrApp.Code.Commands
{
    public interface ICommand
    {
        object Owner { get; set; }

        void Execute();
    }
}
