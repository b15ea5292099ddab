/*
 * Pairs each of three editor names with one strategy object derived from
 * AbstractEditorWindowStrategy. The readonly statics are built once, when the type initializes,
 * and every caller gets the same instances, so any state a strategy keeps is shared too.
 */
using VcrApp.Code.Controllers;
using ServiceStack.Text;

namespace VcrApp.Code.Configs {
    class EditorsWindowsControllerConfig {
        public EditorsWindowsControllerConfig() { }

        public static readonly string ConditionEditorName = "ConditionEditor";
        public static readonly AbstractEditorWindowStrategy ConditionEditorWindowStrategy = new ConditionEditorWindowStrategy();

        public static readonly string TiresEditorName = "TiresEditor";
        public static readonly AbstractEditorWindowStrategy TiresEditorWindowStrategy = new TiresEditorWindowStrategy();

        public static readonly string SmallEditorName = "SmallEditor";
        public static readonly AbstractEditorWindowStrategy SmallEditorWindowStrategy = new SmallEditorWindowStrategy();
    }
}
