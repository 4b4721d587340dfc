// Stand-in for Unity's LayerMask: only the members this game and the other stand-ins call.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers; the project's own layers (Unity keeps them in TagManager.asset, which this
        // repository lacks) take the free user slots 8..31 the first time the game names them.
        private static readonly string[] ourNames = CreateNames();

        private static string[] CreateNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        // -1 for an empty name or when all 32 layers are taken, as Unity answers for an unknown layer.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (ourNames)
            {
                for (int i = 0; i < 32; i++)
                {
                    if (ourNames[i] == layerName)
                    {
                        return i;
                    }
                }
                for (int i = 8; i < 32; i++)
                {
                    if (ourNames[i] == null)
                    {
                        ourNames[i] = layerName;
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
