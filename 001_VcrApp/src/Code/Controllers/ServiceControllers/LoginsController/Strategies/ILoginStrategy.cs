/*
 * Strategy contract with a credential check over domain, login and password, and an action started
 * for a domain string.
 */
namespace VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies
{
    public interface ILoginStrategy
    {
        bool CheckLogin(string domain, string login, string password);

        void StartAction(string clearDomain);
    }
}
