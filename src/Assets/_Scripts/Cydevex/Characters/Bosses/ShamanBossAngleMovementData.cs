/*
 * Immutable record of one angular move: a starting angle and an offset, both in radians, plus the
 * indices of the start and final places. Values are fixed by the constructor and only read through
 * properties.
 */
namespace peldador.Cydevex.Characters.Bosses
{
    public class ShamanBossAngleMovementData
    {
        private float _mStartingAngleInRadians;
        /// <summary>
        /// Stored exactly as passed; zero or negative offsets are not checked or clamped.
        /// </summary>
        private float _mOffsetInRadians;
        private int _mStartPlaceIndex;
        private int _mFinalPlaceIndex;

        public ShamanBossAngleMovementData(float startingAngleInRadians, float offsetInRadians, int startPlaceIndex, int finalPlaceIndex)
        {
            _mStartingAngleInRadians = startingAngleInRadians;
            _mOffsetInRadians = offsetInRadians;
            _mStartPlaceIndex = startPlaceIndex;
            _mFinalPlaceIndex = finalPlaceIndex;
        }

        public float StartingAngleInRadians
        {
            get { return _mStartingAngleInRadians; }
        }

        public float OffsetInRadians
        {
            get { return _mOffsetInRadians; }
        }

        public int StartPlaceIndex
        {
            get { return _mStartPlaceIndex; }
        }

        public int FinalPlaceIndex
        {
            get { return _mFinalPlaceIndex; }
        }
    }
}
