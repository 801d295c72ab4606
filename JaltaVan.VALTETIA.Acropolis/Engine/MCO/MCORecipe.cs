/*
 * Tracks for each paste of a wrapped recipe whether it is Optional, Included or Excluded. Include
 * and Exclude decisions are also recorded in a sequence array with a cursor, so the latest one can
 * be undone. The per-colorant states and the sequence both have one slot per paste. Some setters
 * write the sequence at the cursor, while SetColorantState writes it at the colorant's index.
 * Derived recipes keep only the allowed pastes, with amounts taken from a parent recipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO
{
    internal class MCORecipe
    {
        /// <summary>
        /// Indexed by the integer value of a ColorantSelectionStates to give one character per slot
        /// in SequenceString.
        /// </summary>
        private static char[] _colorantSelectionStateIndicators = new char[] { '?', 'I', 'E' };

        private IRecipe _recipe;

        private ColorantSelectionStates[] _colorantStates;

        /// <summary>
        /// Holds states in the order decisions were made, not per colorant; slots past the cursor
        /// stay Optional.
        /// </summary>
        private ColorantSelectionStates[] _colorantSequence;

        /// <summary>
        /// Last written slot of _colorantSequence; -1 means no decision has been recorded.
        /// </summary>
        private int _colorantSequenceIndex = -1;

        internal MCORecipe(IRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            _recipe = recipe;
            int nrOfPastes = _recipe.Pastes.Count;
            _colorantStates = new ColorantSelectionStates[nrOfPastes];
            _colorantSequence = new ColorantSelectionStates[nrOfPastes];

            for (int i = 0; i < _colorantStates.Length; i++)
            {
                _colorantStates[i] = ColorantSelectionStates.Optional;
                _colorantSequence[i] = ColorantSelectionStates.Optional;
            }
        }

        /// <summary>
        /// Moves the cursor directly with no range check, so a later setter may index outside the
        /// sequence.
        /// </summary>
        internal int ColorantSequenceIndex
        {
            set { _colorantSequenceIndex = value; }
        }

        internal int ColorantCount
        {
            get { return _recipe.Pastes.Count; }
        }

        internal string GetPasteName(int index)
        {
            if (index < 0 || index >= _recipe.Pastes.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _recipe.Pastes[index].Name;
        }

        /// <summary>
        /// Returns a copy with Excluded pastes removed. Each kept paste takes its amount from the
        /// same-named paste in parentRecipe, or -1 when there is no parent. The state is found by
        /// the paste's index in the copy, so the copy's paste order must match the order of these
        /// states.
        /// </summary>
        internal IRecipe GetRecipeWithoutExcludedColorants(IRecipe parentRecipe)
        {
            IRecipe result = JaltaVan.VALTETIA.Acropolis.Results.Recipe.Copy(_recipe);
            List<IPasteInfo> newPastes = new List<IPasteInfo>(result.Pastes.Count);
            int pasteIndex;

            foreach (IPasteInfo paste in result.Pastes)
            {
                pasteIndex = JaltaVan.VALTETIA.Acropolis.Results.Recipe.GetPasteIndex(result, paste.Name);
                if (_colorantStates[pasteIndex] != ColorantSelectionStates.Excluded)
                {
                    newPastes.Add(paste);
                    if (parentRecipe != null)
                    {
                        paste.Amount_ml = JaltaVan.VALTETIA.Acropolis.Results.Recipe.GetPaste(parentRecipe, paste.Name).Amount_ml;
                    }
                    else
                    {
                        paste.Amount_ml = -1;
                    }
                }
            }
            result.Pastes = newPastes;

            return result;
        }

        /// <summary>
        /// Works like GetRecipeWithoutExcludedColorants but keeps only Included pastes, so Optional
        /// ones are dropped as well.
        /// </summary>
        internal IRecipe GetRecipeWithIncludedColorants(IRecipe parentRecipe)
        {
            IRecipe result = JaltaVan.VALTETIA.Acropolis.Results.Recipe.Copy(_recipe);
            List<IPasteInfo> newPastes = new List<IPasteInfo>(result.Pastes.Count);
            int pasteIndex;

            foreach (IPasteInfo paste in result.Pastes)
            {
                pasteIndex = JaltaVan.VALTETIA.Acropolis.Results.Recipe.GetPasteIndex(result, paste.Name);
                if (_colorantStates[pasteIndex] == ColorantSelectionStates.Included)
                {
                    newPastes.Add(paste);
                    if (parentRecipe != null)
                    {
                        paste.Amount_ml = JaltaVan.VALTETIA.Acropolis.Results.Recipe.GetPaste(parentRecipe, paste.Name).Amount_ml;
                    }
                    else
                    {
                        paste.Amount_ml = -1;
                    }
                }
            }
            result.Pastes = newPastes;

            return result;
        }

        /// <summary>
        /// Returns one indicator per sequence slot in decision order, including the untouched
        /// trailing slots.
        /// </summary>
        internal string SequenceString()
        {
            StringBuilder result = new StringBuilder(_colorantStates.Length);

            for (int i = 0; i < _colorantSequence.Length; i++)
            {
                result.Append(_colorantSelectionStateIndicators[(int)_colorantSequence[i]]);
            }

            return result.ToString();
        }

        /// <summary>
        /// Sets every colorant to state and advances the cursor once per colorant, writing the
        /// sequence only while the cursor is in range. Example: three colorants with cursor -1 fill
        /// slots 0 to 2 and leave the cursor at 2. Starting at cursor 1, only slot 2 is written and
        /// the cursor ends at 4.
        /// </summary>
        internal void SetColorantsState(ColorantSelectionStates state)
        {
            for (int i= 0; i < _colorantStates.Length; i++)
            {
                _colorantStates[i] = state;
                _colorantSequenceIndex++;
                if (_colorantSequenceIndex < _colorantStates.Length)
                {
                    _colorantSequence[_colorantSequenceIndex] = state;
                }
            }    
        }

        /// <summary>
        /// A negative index sets every state and every sequence slot. Otherwise the state and the
        /// sequence slot at the colorant's own position are set, and an index past the end is
        /// ignored. The cursor never moves.
        /// </summary>
        internal void SetColorantState(ColorantSelectionStates newState, int colorantIndex)
        {
            if (colorantIndex < 0)
            {
                for (int i = 0; i < _colorantStates.Length; i++)
                {
                    _colorantStates[i] = newState;
                    _colorantSequence[i] = newState;
                }
                return;
            }
            else
            {
                if (colorantIndex < _colorantStates.Length)
                {
                    _colorantStates[colorantIndex] = newState;
                    _colorantSequence[colorantIndex] = newState;
                }
            }
        }

        /// <summary>
        /// Records the decision at the next sequence slot. The cursor must be below ColorantCount -
        /// 1 before the call, or the array write throws.
        /// </summary>
        internal void SetColorantAsIncluded(int colorantIndex)
        {
            if (colorantIndex < 0 || colorantIndex >= _colorantStates.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            _colorantStates[colorantIndex] = ColorantSelectionStates.Included;
            _colorantSequenceIndex++;
            _colorantSequence[_colorantSequenceIndex] = ColorantSelectionStates.Included;
        }

        internal void SetColorantAsExcluded(int colorantIndex)
        {
            if (colorantIndex < 0 || colorantIndex >= _colorantStates.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            _colorantStates[colorantIndex] = ColorantSelectionStates.Excluded;
            _colorantSequenceIndex++;
            _colorantSequence[_colorantSequenceIndex] = ColorantSelectionStates.Excluded;
        }

        /// <summary>
        /// Undoes the last recorded step by clearing the slot at the cursor and moving the cursor
        /// back, whichever colorant that slot belonged to. At least one step must be recorded,
        /// since a cursor of -1 makes the write throw.
        /// </summary>
        internal void SetColorantAsOptional(int colorantIndex)
        {
            if (colorantIndex < 0 || colorantIndex >= _colorantStates.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            _colorantStates[colorantIndex] = ColorantSelectionStates.Optional;
            _colorantSequence[_colorantSequenceIndex] = ColorantSelectionStates.Optional;
            _colorantSequenceIndex--;
        }

        /// <summary>
        /// The result has one more slot than there are colorants: slot 0 is always false and slot
        /// i+1 belongs to colorant i. Example: two colorants with only the first Optional give
        /// false, true, false.
        /// </summary>
        internal bool[] GetOptionalState()
        {
            bool[] result = new bool[_colorantStates.Length + 1];

            result[0] = false;
            for (int i = 1; i < result.Length; i++)
            {
                result[i] = IsOptional(i - 1);
            }
            return result;
        }

        internal bool[] GetExcludedState()
        {
            bool[] result = new bool[_colorantStates.Length + 1];

            result[0] = false;
            for (int i = 1; i < result.Length; i++)
            {
                result[i] = IsExcluded(i - 1);
            }

            return result;
        }

        internal bool IsOptional(int colorantIndex)
        {
            if (colorantIndex < 0 || colorantIndex >= _colorantStates.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _colorantStates[colorantIndex] == ColorantSelectionStates.Optional;
        }

        internal bool IsIncluded(int colorantIndex)
        {
            if (colorantIndex < 0 || colorantIndex >= _colorantStates.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _colorantStates[colorantIndex] == ColorantSelectionStates.Included;
        }

        internal bool IsExcluded(int colorantIndex)
        {
            if (colorantIndex < 0 || colorantIndex >= _colorantStates.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _colorantStates[colorantIndex] == ColorantSelectionStates.Excluded;
        }

        internal int IncludedColorantsCount
        {
            get
            {
                return _colorantStates.Where(e => e == ColorantSelectionStates.Included).Count();
            }
        }

        internal int OptionalColorantsCount
        {
            get
            {
                return _colorantStates.Where(e => e == ColorantSelectionStates.Optional).Count();
            }
        }

        /// <summary>
        /// Returns the live array, so changes made through it alter this object's state.
        /// </summary>
        internal ColorantSelectionStates[] ColorantSelectedStates
        {
            get { return _colorantStates; }
        }

        internal IRecipe Recipe
        {
            get { return _recipe; }
        }

    } //class
} //namespace
