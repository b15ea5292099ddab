/*
 * Walks WPF logical and visual trees. The collectors start from an element and gather every
 * descendant of a requested type, recursing depth-first through each child list. The finders
 * instead climb parent links and stop at the first element of that type, which may be the starting
 * element itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VcrUtilsLib.Helpers.MVVC
{
    public static class ChildsHelper
    {
        /// <summary>
        /// Возвращает всех дочерних объектов по каркасу
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static List<T> GetLogicalChildCollection<T>(this object parent) where T : class
        {
            // Results come in depth-first order, with a parent before its own descendants, and the
            // starting object itself is never included.
            List<T> logicalCollection = new List<T>();

            GetLogicalChildCollection(parent as DependencyObject, logicalCollection);

            return logicalCollection;
        }
        /// <summary>
        /// Возвращает всех дочерних объектов по каркасу
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <param name="logicalCollection"></param>
        private static void GetLogicalChildCollection<T>(System.Windows.DependencyObject parent, List<T> logicalCollection) where T : class
        {
            System.Collections.IEnumerable children = LogicalTreeHelper.GetChildren(parent);

            foreach (object child in children)
            {
                // Logical children can be plain objects such as strings, so only DependencyObject
                // children are matched and searched further.
                if (child is DependencyObject)
                {
                    DependencyObject depChild = child as DependencyObject;

                    // A match is still descended into, so matches nested inside it are collected
                    // too.
                    if (child is T)
                    {
                        logicalCollection.Add(child as T);
                    }

                    GetLogicalChildCollection(depChild, logicalCollection);
                }
            }
        }

        /// <summary>
        /// Находит родителя по визуальному дереву
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="element">Объект</param>
        /// <returns>Родительский объект</returns>
        public static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;

            while (parent != null)
            {
                T correctlyTyped = parent as T;

                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                // The walk stops and returns null once a parent is not a UIElement, so no ancestor
                // beyond such a node is examined.
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            return null;
        }
        /// <summary>
        /// Находит все дочерние элменты по их типу
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="element">Элемент</param>
        /// <returns></returns>
        public static HashSet<T> FindVisualChilds<T>(this UIElement element) where T : UIElement
        {
            // A HashSet holds the results, so their order is not kept and each element is listed
            // once.
            HashSet<T> logicalCollection = new HashSet<T>();

            GetVisualChildCollection(element, logicalCollection);

            return logicalCollection;
        }
        /// <summary>
        /// Находит все дочерние элменты по их типу
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="parent">Элемент</param>
        /// <returns></returns>
        private static void GetVisualChildCollection<T>(DependencyObject parent, HashSet<T> resultCollection) where T : class
        {
            // Children are fetched by index from 0 to count minus one, as VisualTreeHelper
            // requires.
            var childsCount = VisualTreeHelper.GetChildrenCount(parent);
            List<DependencyObject> children = new List<DependencyObject>();

            for (int i = 0; i < childsCount; i++)
            {
                children.Add(VisualTreeHelper.GetChild(parent, i));
            }

            foreach (object child in children)
            {
                if (child is DependencyObject)
                {
                    DependencyObject depChild = child as DependencyObject;

                    // Matches are descended into as well, so a T nested inside another T is also
                    // returned.
                    if (child is T)
                    {
                        resultCollection.Add(child as T);
                    }

                    GetVisualChildCollection(depChild, resultCollection);
                }
            }
        }

        /// <summary>
        /// Находит ближайшего предка указанного типа по визуальному дереву
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="current"></param>
        /// <returns></returns>
        public static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            // The starting object is tested first, so it is returned when it already is a T.
            // Unlike FindVisualParent, this walk climbs through any DependencyObject, not only
            // UIElements.
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
    }
}
