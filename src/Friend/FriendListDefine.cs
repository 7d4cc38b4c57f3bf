/*
 * Holds the shared texture atlas paths for the friend tab buttons and list rows, plus a static
 * flag.
 */
namespace Friend
{
    public class FriendListDefine
    {
        public static readonly string tabTextrePath = @"Textures/Friend/atlas_friendUI_00/atlas_friendUI_00";
        public static readonly string listItemTexturePath = @"Textures/Friend/atlas_friendUI_01/atlas_friendUI_01";

        public static bool isButtonOpen = false;
        
    }
}
