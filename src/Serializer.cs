/*
 * Turns an object into a byte array and back again with BinaryFormatter over in-memory streams.
 * Deserialize casts the result to T, so a type mismatch throws InvalidCastException.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

internal class Serializer
{
    /// <summary>
    /// セーブ処理
    /// </summary>
    /// <returns></returns>
    public static byte[] Serialize<T>(T serializableObject)
    {
        var ms = new MemoryStream();
        var bf = new BinaryFormatter();

        bf.Serialize(ms, serializableObject);

        return ms.ToArray();
    }

    /// <summary>
    /// ロード処理
    /// </summary>
    /// <returns></returns>
    public static T Deserialize<T>(byte[] data)
    {
        var bf = new BinaryFormatter();
        var stream = new MemoryStream(data);
        var obj = (T)bf.Deserialize(stream);
        return obj;
    }
}
