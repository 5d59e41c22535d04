/*
 * Builds Resources paths for sprites. GetSpriteFullPath joins the atlas root, an atlas folder and
 * a sprite name. Each nested class pairs an atlas folder name (ATLAS_NAME) with a GetSpriteName
 * that turns a numeric id into a zero-padded sprite name, and callers pass the two on to
 * GetSpriteFullPath.
 */
using UnityEngine;

public class Asset {

    public static string GetSpriteFullPath(string atlasName, string spriteName)
    {
        return GameApplication.Path.PATH_ATLAS_ROOT + atlasName + "/" + spriteName;
    }

    public class Vip
    {
        public const string ATLAS_NAME = "Vip";

        public static string GetSpriteName(int id)
        {
            // D2 pads to at least two digits and never truncates: 7 gives "vip_07" and 123 gives
            // "vip_123".
            return "vip_" + string.Format("{0:D2}", id);
        }
    }

    public class Dress
    {
        public const string ATLAS_NAME = "Avatar";

        public static string GetSpriteName(int id)
        {
            return string.Format("avater_{0:D2}", id);
        }
    }

    public class Laborer
    {
        public const string ATLAS_NAME = "Laborer";

        public static string GetSpriteName(int id)
        {
            return string.Format("laborer_{0:D2}_1", id);
        }
    }

    public class Story
    {
        public const string ATLAS_NAME = "Story";

        public static string GetSpriteName(int id, int type = 0)
        {
            // Only type 0 selects the story prefix; any other value, negative included, gives the
            // substory name.
            if (type == 0)
            {
                return string.Format("story_{0:D2}", id);
            }
            else
                return string.Format("substory_{0:D2}", id);
        }
    }

    public class Customer
    {
        public const string ATLAS_NAME = "Customer";

        public static string GetSpriteName(int id)
        {
            // Four-digit padding, so 5 gives "customer_0005".
            return string.Format("customer_{0:D4}", id);
        }
    }
}
