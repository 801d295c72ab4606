/*
 * Groups two to six paste IDs under a base paint name and stores them sorted, so the same set of
 * pastes gives the same sequence whatever the argument order. The full constructor sets neither
 * table name nor key, so both keep the empty base defaults. PasteIds returns a copy.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbP_PConstraints : CaRMAPdbItem
    {
        private string _basepaintName = string.Empty;
        /// <summary>
        /// Set only by the full and copy constructors; the copy constructor needs a source built by
        /// one of them.
        /// </summary>
        private readonly List<int> _pasteIds;

        internal CaRMAPdbP_PConstraints()
        {
        }

        internal CaRMAPdbP_PConstraints(CaRMAPdbP_PConstraints copyFrom)
        {
            Copy(copyFrom);
            _basepaintName = copyFrom._basepaintName;
            _pasteIds = new List<int>(copyFrom._pasteIds);
        }

        internal CaRMAPdbP_PConstraints(string basepaintName, CaRMAPdbPastes paste1, CaRMAPdbPastes paste2, CaRMAPdbPastes paste3, CaRMAPdbPastes paste4, CaRMAPdbPastes paste5, CaRMAPdbPastes paste6)
        {
            _basepaintName = basepaintName;
            _pasteIds = new List<int>();
            // paste1 and paste2 are required and dereferenced without checks, while paste3 to
            // paste6 are optional and skipped when null.
            _pasteIds.Add(paste1.ID);
            _pasteIds.Add(paste2.ID);
            if (paste3 != null)
            {
                _pasteIds.Add(paste3.ID);
            }
            if (paste4 != null)
            {
                _pasteIds.Add(paste4.ID);
            }
            if (paste5 != null)
            {
                _pasteIds.Add(paste5.ID);
            }
            if (paste6 != null)
            {
                _pasteIds.Add(paste6.ID);
            }
            // Example: pastes with IDs 9, 3 and 5 are stored as 3, 5, 9; duplicates are kept.
            _pasteIds.Sort();
        }

        internal string BasepaintName
        {
            get { return _basepaintName; }
        }

        internal int[] PasteIds
        {
            get { return _pasteIds.ToArray(); }
        }
    }
}
