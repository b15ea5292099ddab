using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;

namespace VcrApp.UC
{
    /// <summary>
    /// "Not Specified" значение по умолчанию для контроллов
    /// </summary>
    public class NotSpecifiedDefaultSelectionStrategy : IDefaultSelectionStrategy
    {
        public string GetDefaultText(string name)
        {
            return Constants.GetNotSpecifiedForControl(name);
        }
    }
}
