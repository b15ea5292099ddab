/*
 * Delegate type for show callbacks that take no arguments and return nothing.
 */
namespace DalneTor
{
    public delegate void ShowHandler();
}
