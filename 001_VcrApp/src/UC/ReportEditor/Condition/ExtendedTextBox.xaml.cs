using System;
using System.Collections.Generic;
using System.Windows.Controls;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies;

namespace VcrApp.UC.ReportEditor.Condition
{
    /// <summary>
    /// Interaction logic for ExtendedTextBox.xaml
    /// </summary>
    public partial class ExtendedTextBox : UserControl, IReportEditorInterfaceElement
    {
        #region |   Constructors   |

        public ExtendedTextBox()
        {
            InitializeComponent();
        }

        #endregion |   Constructors   |

        #region |   Methods   |

        public void AddToBinder()
        {
            ContentController.ReportsController.Binder.AddObject(this);

            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
            strategies.CalculatingStrategy = CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy;
            strategies.NotificationStrategy = NotificationStrategiesProvider.StringNotificationStrategy;
        }

        public IReportEditorInterfaceElement Dependency
        {
            get;
            set;
        }

        public void SetCalculatingStrategy(ICalculatingStrategy strategy)
        {
            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
            strategies.CalculatingStrategy = strategy;
        }

        public void Notify(ElementBindingObject notificationContainer)
        {
            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
            strategies.NotificationStrategy.Notify(this, notificationContainer);
        }

        public void SetNotificationStrategy(INotificationStrategy strategy)
        {
            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
            strategies.NotificationStrategy = strategy;
        }

        public string Text
        {
            get
            {
                return textBox1.Text;
            }
            set
            {
                textBox1.Text = value;
            }
        }

        public void CalcValue(TransactionObject<ServiceContext> transaction, object val, Dictionary<object, ElementBindingObject> _mainInformationElementsDictionary)
        {
            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);

            string stringValue = strategies.CalculatingStrategy.CalcValue(transaction, this, val);

            this.Dispatcher.Invoke(new Action(() =>
            {
                SetCurrentValue(stringValue);
            }));
        }

        public void SetCurrentValue(string value)
        {
            textBox1.Text = value;
        }

        #endregion |   Methods   |
    }
}
