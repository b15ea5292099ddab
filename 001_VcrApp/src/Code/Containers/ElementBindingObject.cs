using System.Collections.ObjectModel;
using System.Reflection;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.Code.Containers
{
    /// <summary>
    /// Binds one report editor element to the report property it shows
    /// </summary>
    public class ElementBindingObject
    {
        public IReportEditorInterfaceElement Element { get; private set; }

        /// <summary>
        /// Name of the element, also the name of its look-up or catalogue list
        /// </summary>
        public string ElementName { get; private set; }

        public ElementStrategiesContainer StrategiesContainer { get; private set; }

        public object Instance { get; private set; }

        public PropertyInfo Property { get; private set; }

        public string CurrentParsedValue { get; set; }

        public ObservableCollection<ILookUp> ItemsList { get; set; }

        public ElementBindingObject(IReportEditorInterfaceElement element)
        {
            Element = element;
            ElementName = element.Name;
            StrategiesContainer = new ElementStrategiesContainer();
            ItemsList = new ObservableCollection<ILookUp>();
        }

        public void SetPrimaries(object instance, PropertyInfo property)
        {
            Instance = instance;
            Property = property;
        }
    }
}
