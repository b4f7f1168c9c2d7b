/*
 * Adapts a typed data source to the untyped IDataDelegate interface. Subclasses supply the rows
 * and the per-row view setup, and the object-typed members forward to those abstract methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRARO
{
    public abstract class DataComponent<TData> : MonoBehaviour, IDataDelegate
    {
        public GameObject EntryPrefab;

        protected abstract IEnumerable<TData> HandleQuery();

        protected abstract void SetupView(GameObject entry, TData data);

        public GameObject GetEntryPrefab()
        {
            return EntryPrefab;
        }

        public System.Collections.IEnumerable QueryData()
        {
            return HandleQuery();
        }

        public void SetupView(GameObject entry, object dataRow)
        {
            // Rows of any other type, null included, are silently ignored rather than cast.
            if (dataRow is TData data)
            {
                SetupView(entry, data);
            }
        }
    }
}
