/*
 * Waits until at least one of the given yield instructions has finished, polling every inner
 * instruction's keepWaiting on each check.
 */
using UnityEngine;

namespace FrameworkEngine.Routine
{
    public class WhenAny : CustomYieldInstruction
    {
        public override bool keepWaiting
        {
            get
            {
                for (var i = 0; i < _yields.Length; i++)
                {
                    var yield = _yields[i];
                    // Any finished instruction ends the wait at once, and an empty array never
                    // ends it.
                    if (!yield.keepWaiting) return false;
                }

                return true;
            }
        }

        public WhenAny(CustomYieldInstruction[] yields)
        {
            _yields = yields;
        }

        #region Private

        private CustomYieldInstruction[] _yields;

        #endregion
    }
}
