/*
 * Contract for controls that populate themselves from a list of report items of type T.
 */
using System.Collections.Generic;
using VcrApp.Entities.ReportEntities;

namespace VcrApp.UC.Primitives
{
    public interface ILoadable<T>
    {
        void LoadFromReport(List<T> reportTemplates);
    }
}
