/*
 * Draws items like tokens from a bag: each added sequence is placed in a batch as many times as
 * its occurrence count, the batch is shuffled, and SortSequence removes and returns one item per
 * call, building a new batch when the current one runs out. When repeats are disallowed, an item
 * equal to the last one drawn, by the comparer, is skipped in favour of a later item.
 */
using System;
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using peldador.Utils;

namespace peldador.Utils.Probability
{
    public class TankSequenceManager
    {
        #region members

        private static readonly Func<object, object, bool> DEFAULT_COMPARER = (object object1, object object2) => object1.Equals(object2);

        private Dictionary<object, int> mSequencesModel = new Dictionary<object, int>();
        private List<object> mCurrentSequenceBatch = new List<object>();

        private bool mCanRepeatSameSequence;
        private object mLastSortedSequence = null;

        private Func<object, object, bool> mComparer;

        #endregion

        #region constructor

        public TankSequenceManager(bool canRepeatSameSequence) : this(canRepeatSameSequence, DEFAULT_COMPARER)
        {}

        public TankSequenceManager(bool canRepeatSameSequence, Func<object, object, bool> comparer)
        {
            mCanRepeatSameSequence = canRepeatSameSequence;
            mComparer = comparer;
        }

        #endregion

        #region public methods

        public void AddSequence(object sequence, int numberOfOcurrences)
        {
            // Setting an existing sequence replaces its count; counts apply only when the next
            // batch is built, and zero or negative counts add nothing. Keys are matched by Equals
            // and GetHashCode, not by the comparer.
            mSequencesModel[sequence] = numberOfOcurrences;
        }

        public object SortSequence()
        {
            var batchCount = mCurrentSequenceBatch.Count;
            if (batchCount == 0)
            {
                GenerateSequenceBatch();
            }
            else
            {
                if (!mCanRepeatSameSequence && mLastSortedSequence != null)
                {
                    var lastSortedSequenceOccurrenceNumberInBatch = GetOccurrencesOfSequence(mCurrentSequenceBatch, mLastSortedSequence);
                    // Every item left equals the last one, so a new shuffled batch is appended to
                    // them; with A twice and B once in the model, [A] after drawing A may become
                    // [A, B, A, A] and B is taken next.
                    if (lastSortedSequenceOccurrenceNumberInBatch == batchCount)
                    {
                        GenerateSequenceBatch();
                    }
                }
            }

            for (int i = 0; i < mCurrentSequenceBatch.Count; i++)
            {
                var sequence = mCurrentSequenceBatch[i];
                
                if (mCanRepeatSameSequence || mLastSortedSequence == null || !CompareSequences(sequence, mLastSortedSequence))
                {
                    mCurrentSequenceBatch.RemoveAt(i);
                    mLastSortedSequence = sequence;
                    return sequence;
                }
            }

            // Reached when the model is empty, or when every item equals the last one drawn even
            // after a refill.
            return null;
        }

        private bool CompareSequences(object sequence1, object sequence2)
        {
            return mComparer(sequence1, sequence2);
        }

        private int GetOccurrencesOfSequence(IEnumerable<object> values, object sequence)
        {
            var occurrences = values.Where(lSequence => CompareSequences(lSequence, sequence)).Count();
            return occurrences;
        }

        private void GenerateSequenceBatch()
        {
            var unorderedList = new List<object>();

            foreach (var sequence in mSequencesModel.Keys)
            {
                var numberOfOccurrences = mSequencesModel[sequence];

                for (uint i = 1; i <= numberOfOccurrences; ++i)
                {
                    unorderedList.Add(sequence);
                }
            }

            for (int i = unorderedList.Count - 1; i > 0; --i)
            {
                // Fisher-Yates shuffle; Unity's integer Range excludes the upper bound, so j runs
                // from 0 to i.
                var j = UnityEngine.Random.Range(0, i + 1);
                var temp = unorderedList[i];
                unorderedList[i] = unorderedList[j];
                unorderedList[j] = temp;
            }

            foreach (var element in unorderedList)
            {
                mCurrentSequenceBatch.Add(element);
            }
        }

        #endregion
    }
}
