/*
 * Pairs a completed flag, settable only by the constructor, with a replaceable UserRated callback.
 */
using System;

namespace IXMETO
{
    public class Rating
    {
        public Action UserRated;
        public bool IsCompleted { get; private set; }

        public Rating(bool isCompleted, Action userRated)
        {
            IsCompleted = isCompleted;
            UserRated = userRated;
        }
    }
}
