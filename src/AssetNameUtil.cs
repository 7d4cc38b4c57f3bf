/// <summary>
/// Static helpers that split a slash-separated path at its last '/' and last '.' to return the file
/// name with its extension, the file name without it, or the folder part.
/// </summary>
public class AssetNameUtil
{
    //**************************************************
    // 拡張子付きのアセット名を取得
    //**************************************************
    public static string GetAssetNameWithExtension(string path)
    {
        // With no '/', LastIndexOf gives -1 and adding one gives 0, so the whole string is kept;
        // for "a/b/c.png" the start is 4 and the result is "c.png".
        int lastSlash = path.LastIndexOf("/") + "/".Length;
        string assetPathWithExtension = path.Substring(lastSlash);

        return assetPathWithExtension;
    }

    //**************************************************
    // アセット名を取得
    //**************************************************
    public static string GetAssetName(string path)
    {
        int lastSlash = path.LastIndexOf("/") + "/".Length;
        int lastDot = path.LastIndexOf(".");

        // For "a/b/c.png", lastSlash is 4 and lastDot is 5, so one character is taken and the
        // result is "c".
        string assetPath = path.Substring(lastSlash, lastDot - lastSlash);

        return assetPath;
    }

    //**************************************************
    // アセットのパスを取得
    //**************************************************
    public static string GetAssetPath(string path)
    {
        int lastSlash = path.LastIndexOf("/");

        // For "a/b/c.png" the result is "a/b", with no trailing slash.
        string assetPath = path.Substring(0, lastSlash);

        return assetPath;
    }
}
