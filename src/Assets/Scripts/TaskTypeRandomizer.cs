/*
 * Implements a weighted random picker whose weights adapt to its picks. Each entry keeps a current
 * and an original weight. GetRandom draws in proportion to the current weights, then halves the
 * winner's weight and raises every other weight, which makes repeats less likely. Both subclasses
 * share 100 equally, using integer division, among the given options. TaskTypeRandomizer also pins
 * Operator to weight 1.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Highscore.MathTasks;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts
{

    public class TaskTypeRandomizer : Randomizer
    {
        public TaskTypeRandomizer(List<MathTask.TaskType> possibleTaskTypes)
        {
            _randoms = new List<KeyValuePair<object, RandomizerEntry>>();
            // Integer division, so 3 types give 33 each and 100 types give 1 each. An empty list
            // throws DivideByZeroException.
            var probabilityOfTaskType = 100 / possibleTaskTypes.Count; // equal sharing
            foreach (MathTask.TaskType taskType in possibleTaskTypes)
            {
                var probability = probabilityOfTaskType;
                if (taskType == MathTask.TaskType.Operator)
                {
                    // Operator always gets weight 1. For example, with types A and Operator, A
                    // weighs 50 and Operator weighs 1.
                    probability = 1;
                }
                base.AddEntry(taskType, probability);
            }
        }
    }

    public class OperatorRandomizer : Randomizer
    {
        public OperatorRandomizer(List<string> possibleOperators)
        {
            _randoms = new List<KeyValuePair<object, RandomizerEntry>>();
            var probabilityOfOperator = 100 / possibleOperators.Count; // equal sharing
            foreach (var possibleOperator in possibleOperators)
            {
                base.AddEntry(possibleOperator, probabilityOfOperator);
            }
        }
    }

    public class Randomizer
    {
        protected List<KeyValuePair<Object, RandomizerEntry>> _randoms;

        public Randomizer()
        {
            _randoms = new List<KeyValuePair<Object, RandomizerEntry>>();
        }

        public void AddEntry(Object entry, float probability)
        {
            var randomizerEntry = new RandomizerEntry(probability, probability);
            _randoms.Add(new KeyValuePair<Object, RandomizerEntry>(entry, randomizerEntry));
        }

        public Object GetRandom()
        {
            float totalProbability = 0f;
            // A single entry is returned without its weight being changed.
            if (_randoms.Count == 1)
            {
                return _randoms[0].Key;
            }
            foreach (var item in this._randoms)
            {
                totalProbability += item.Value.CurrentProbability;
            }
            // Random.value lies in [0,1] and may be exactly 1. For example, weights 50 and 1 give
            // a total of 51, so 0.5 becomes 25.5; that is below 50, so the first entry is picked.
            float randomValue = UnityEngine.Random.value * totalProbability;
            // The sorted list replaces the stored one, so the index passed to RefreshProbability
            // matches this order.
            _randoms = _randoms.OrderByDescending(r => r.Value.CurrentProbability).ToList();
            for (int i = 0; i < _randoms.Count; i++)
            {
                if (randomValue < _randoms[i].Value.CurrentProbability)
                {
                    RefreshProbability(i);
                    return _randoms[i].Key;  // Select If Random Fits
                }
                randomValue -= _randoms[i].Value.CurrentProbability; // If Failed, Try Next
            }
            // Reached when the draw equals the total, or through float rounding. It returns the
            // lightest entry and leaves all weights unchanged.
            return _randoms[_randoms.Count - 1].Key;  // There was no fit
        }

        private void RefreshProbability(int current)
        {
            for (int i = 0; i < _randoms.Count; i++)
            {
                if (i == current)
                {
                    // The winner's weight halves, for example from 50 to 25.
                    _randoms[i].Value.CurrentProbability = _randoms[i].Value.CurrentProbability / 2;
                } 
                else
                {
                    // A weight over 1 doubles, e.g. 16.5 becomes 33, up to the 100 the constructors
                    // share out; a weight of at most 1 gains its original weight, so an Operator
                    // weight of 1 becomes 2.
                    if (_randoms[i].Value.CurrentProbability > 1)
                    {
                        _randoms[i].Value.CurrentProbability = Mathf.Min(_randoms[i].Value.CurrentProbability + _randoms[i].Value.CurrentProbability, 100);
                    }
                    else
                    {
                        _randoms[i].Value.CurrentProbability = _randoms[i].Value.CurrentProbability + _randoms[i].Value.OriginalProbability;
                    }
                }
            }
        }

        /// <summary>
        /// A class rather than a struct, so writes through _randoms[i].Value change the stored
        /// entry even though KeyValuePair is a value type.
        /// </summary>
        public class RandomizerEntry
        {
            public float CurrentProbability;
            /// <summary>
            /// Read only to regrow weights that have fallen to 1 or below.
            /// </summary>
            public float OriginalProbability;
            public RandomizerEntry(float currentProbability, float originalProbability)
            {
                CurrentProbability = currentProbability;
                OriginalProbability = originalProbability;
            }
        }
    }


}
