/*
 * Wraps a combo box as a report editor element whose strategies live in the report binder rather
 * than in the control. AddToBinder registers the control and gives it a look-up id calculating
 * strategy and a string notification strategy. The Set*Strategy methods replace those later, and
 * Notify and CalcValue fetch them from the binder on each call. CalcValue turns an incoming value
 * into a string and selects the matching item on the UI thread. Text, ItemsSource, IsEditable and
 * SelectedItem pass straight through to the inner combo box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using VcrApp.Code.Containers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Code.Controllers;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.UC.ReportEditor
{
    /// <summary>
    /// Interaction logic for ExtendedComboBox.xaml
    /// </summary>
    public partial class ExtendedComboBox : UserControl, IReportEditorInterfaceElement, IComboboxContainer<ILookUp>
    {
        #region |   Constructors   |

        public ExtendedComboBox()
        {
            InitializeComponent();
            DefaultIndex = 0;
        }

        #endregion |   Constructors   |

        #region |   Methods   |

        /// <summary>
        /// Must run before Notify, CalcValue or the Set*Strategy methods, since each of them
        /// fetches this control's strategies container from the binder. AddObject comes first so
        /// that the control is registered when its container is fetched.
        /// </summary>
        public void AddToBinder()
        {
            ContentController.ReportsController.Binder.AddObject(this);

            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
            strategies.CalculatingStrategy = CalculatingStrategiesProvider.LookUpIdCalculatingStrategy;
            strategies.NotificationStrategy = NotificationStrategiesProvider.StringNotificationStrategy;
        }

        #region |   Element dependency   |

        public IReportEditorInterfaceElement Dependency
        {
            get;
            set;
        }

        #endregion |   Element dependency   |

        #region |   Calculating   |

        public void SetCalculatingStrategy(ICalculatingStrategy strategy)
        {
            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
            strategies.CalculatingStrategy = strategy;
        }

        #endregion |   Calculating   |

        #region |   Notificaiton   |

        /// <summary>
        /// Delegates to whatever notification strategy the binder holds for this control, passing
        /// along the binding object that the strategy writes into.
        /// </summary>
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

        #endregion |   Notificaiton   |

        #region |   Interactions with view   |

        /// <summary>
        /// With the default string notification strategy, this text is the value written to the
        /// bound property.
        /// </summary>
        public string Text
        {
            get
            {
                return comboBox1.Text;
            }

            set
            {
                comboBox1.Text = value;
	        }
        }

        /// <summary>
        /// The calculating strategy runs on the calling thread, and only the selection is
        /// marshalled to the control's Dispatcher. Invoke waits for that selection to finish before
        /// returning.
        /// </summary>
        public void CalcValue(TransactionObject<VcrApp.Entities.ServiceEntities.ServiceContext> transaction, object val, Dictionary<object, ElementBindingObject> _mainInformationElementsDictionary)
        {
            ElementStrategiesContainer strategies = ContentController.ReportsController.Binder.GetStrategiesContainer(this);

            string stringValue = strategies.CalculatingStrategy.CalcValue(transaction, this, val);

            this.Dispatcher.Invoke(new Action(() =>
            {
                SetCurrentValue(stringValue);
            }));
        }

        /// <summary>
        /// A value that matches no item selects the first item, because getIndex returns 0 in that
        /// case. A null ItemsSource or a null item makes the scan throw; the exception is caught
        /// and its message is written to the console.
        /// </summary>
        public void SetCurrentValue(string value)
        {
            try
            {
                var index = getIndex(value);
                if (index < 0) index = 0;
                comboBox1.SelectedIndex = index;
            }
            catch (Exception ex)
            {
                ConsoleHelper.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Linear scan that compares each item's ToString with AreEqualInLowCase, and the first
        /// match wins. For example, items A, B and C with a value matching C give 2.
        /// </summary>
        private int getIndex(string value)
        {
            int counter = 0;
            foreach (var item in ItemsSource)
            {
                if (item.ToString().AreEqualInLowCase(value))
                    return counter;
                counter++;
            }
            return 0;
        }

        public IEnumerable ItemsSource
        {
            set
            {
                comboBox1.ItemsSource = value;
            }
            get
            {
                return comboBox1.ItemsSource;
            }
        }

        #endregion |   Interactions with view   |

        #region |   Default   |

        public bool IsEditable
        {
            get
            {
                return comboBox1.IsEditable;
            }
            set
            {
                comboBox1.IsEditable = value;
            }
        }

        /// <summary>
        /// The index that SelectDefault selects; it is 0, the first item, unless it is set
        /// otherwise.
        /// </summary>
        public int DefaultIndex { get; set; }
        public void SelectDefault()
        {
            comboBox1.SelectedIndex = DefaultIndex;
        }

        #endregion |   Default   |

        #region |   Specific to this implementation   |

        /// <summary>
        /// Null when nothing is selected or when the selected item is not an ILookUp.
        /// </summary>
        public ILookUp SelectedItem
        {
            get
            {
                return comboBox1.SelectedItem as ILookUp;
            }
            set
            {
                comboBox1.SelectedItem = value;
            }
        }

        #endregion |   Specific to this implementation   |

        #endregion |   Methods   |
    }
}
