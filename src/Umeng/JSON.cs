/*
 * Static shortcut that passes a JSON string to JSONNode.Parse and returns its result.
 */
using UnityEngine;

namespace Umeng
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
