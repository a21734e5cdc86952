/*
 * Indexes level-select paths by their (origin, destination) level pair, so a path can be fetched
 * from two indices. A private key class supplies value equality and hashing, so a freshly built
 * key finds the stored path.
 */
using System.Collections.Generic;

namespace peldador.Cydevex.Views.LevelSelect
{
    public class PathDatabase
    {
        #region Fields
        private Dictionary<PathRepresentation, Path> mPaths = new Dictionary<PathRepresentation, Path>();
        #endregion
        #region Constructors
        public PathDatabase(IEnumerable<Path> paths)
        {
            foreach (var path in paths)
            {
                var representation = new PathRepresentation
                {
                    OriginLevelIndex = path.OriginLevelIndex,
                    DestinationLevelIndex = path.DestinationLevelIndex
                };
                // Uses indexer assignment, so a later path with the same pair replaces the earlier
                // one instead of throwing.
                this.mPaths[representation] = path;
            }
        }
        #endregion
        #region Methods
        public Path GetPath(int originLevelIndex, int destinationLevelIndex)
        {
            var key = new PathRepresentation
            {
                OriginLevelIndex = originLevelIndex,
                DestinationLevelIndex = destinationLevelIndex
            };
            // Order matters, so (2,3) and (3,2) are different keys; a pair with no stored path
            // throws KeyNotFoundException.
            return this.mPaths[key];
        }
        #endregion

        #region Classes
        private class PathRepresentation
        {
            #region Properties
            public int OriginLevelIndex { get; set; }
            public int DestinationLevelIndex { get; set; }
            #endregion
            #region Methods
            public override bool Equals(object obj)
            {
                if (obj is PathRepresentation)
                {
                    var other = (PathRepresentation)obj;
                    return other.OriginLevelIndex.Equals(this.OriginLevelIndex) && other.DestinationLevelIndex.Equals(this.DestinationLevelIndex);

                }
                return false;
            }
            public override int GetHashCode()
            {
                // The digits are concatenated: origin 1 and destination 23 give "123". Equal pairs
                // always produce the same string and therefore the same hash, as Dictionary
                // requires.
                var helper = this.OriginLevelIndex.ToString() + this.DestinationLevelIndex.ToString();
                return helper.GetHashCode();
            }
            #endregion
        }
        #endregion
    }
}
