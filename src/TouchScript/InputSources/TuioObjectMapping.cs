/*
 * Serializable pair linking an integer id to a string tag.
 */
using System;

namespace TouchScript.InputSources
{
    [Serializable]
    public class TuioObjectMapping
    {
        public int Id;
        public string Tag;
    }
}
