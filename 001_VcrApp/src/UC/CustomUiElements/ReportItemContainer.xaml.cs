/*
 * Hosts any UI elements inside the ChildHost panel declared in XAML. ContentProperty sends XAML
 * content into Children, and each addition to or removal from Children is copied into
 * ChildHost.Children.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Markup;

namespace VcrApp.UC.CustomUiElements
{
    /// <summary>
    /// Interaction logic for ReportItemContainer.xaml
    /// </summary>
    [ContentProperty("Children")]
    public partial class ReportItemContainer
    {
        public ObservableCollection<System.Windows.UIElement> Children{get; private set;}

        protected Grid _panel = new Grid();

        public ReportItemContainer()
        {
            InitializeComponent();

            Children = new ObservableCollection<System.Windows.UIElement>();
            Children.CollectionChanged += new NotifyCollectionChangedEventHandler(Children_CollectionChanged);
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored. Replace, Move and Reset (as raised by Clear) leave
            // ChildHost unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    foreach (System.Windows.UIElement item in e.NewItems)
                    {
                        // A WPF element can have only one parent, so adding one that is already
                        // hosted elsewhere throws.
                        ChildHost.Children.Add(item);
                    }
                }
                    break;
                case NotifyCollectionChangedAction.Remove:
                {
                    foreach (System.Windows.UIElement item in e.OldItems)
                    {
                        ChildHost.Children.Remove(item);
                    }
                }
                    break;
            }
        }
    }
}
