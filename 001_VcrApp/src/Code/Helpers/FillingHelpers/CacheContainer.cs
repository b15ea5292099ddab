/*
 * Keeps values per UI element and per id in a two-level dictionary, where the first value saved
 * for a pair is the one kept. GetValues throws KeyNotFoundException for an unknown element or id,
 * so IsExistValue should be checked first.
 */
using System.Collections.Generic;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.Code.Helpers.FillingHelpers
{
    /// <summary>
    /// класс для унифицированного обращения к хранилищам подгруженной с сервера информации
    /// хранит значения только для элементов 
    /// </summary>
    internal class CacheContainer<TKey, TValue>
    {
        private Dictionary<IReportEditorInterfaceElement, Dictionary<TKey, TValue>> cacheDictionary;
        public CacheContainer()
        {
            cacheDictionary = new Dictionary<IReportEditorInterfaceElement, Dictionary<TKey, TValue>>();
        }
        public bool IsExistsUiElement(IReportEditorInterfaceElement element)
        {
            return cacheDictionary.ContainsKey(element);
        }
        public bool IsExistValue(IReportEditorInterfaceElement element, TKey id)
        {
            // A null id counts as absent; for value-type keys the null check always passes.
            bool result = (id != null) && IsExistsUiElement(element) && cacheDictionary[element].ContainsKey(id);
            return result;
        }

        public TValue GetValues(IReportEditorInterfaceElement element, TKey id)
        {
            return cacheDictionary[element][id];
        }

        /// <summary>
        /// Duplicates are ignored: SaveValues(e, 5, a) followed by SaveValues(e, 5, b) leaves a
        /// stored. A null id still registers the element with an empty table.
        /// </summary>
        public void SaveValues(IReportEditorInterfaceElement element, TKey id, TValue values)
        {
            // добавляем элемент, если нету 
            if (!IsExistsUiElement(element))
            {
                cacheDictionary.Add(element, new Dictionary<TKey, TValue>());
            }

            // добавляем таблицу по id, которой соответствует услуга и данные
            if ((id != null) && !cacheDictionary[element].ContainsKey(id))
            {
                cacheDictionary[element].Add(id, values);
            }
        }
    }
}
