/*
 * Plain data holder with one integer per customizable appearance slot of a character.
 */
using UnityEngine;

namespace com.game.sybero
{

    public class CharacterState
    {
        public int hair;
        public int upper;
        public int down;
        public int glass;
        public int eye;
        public int shoe;
        public int face;

    }

}
