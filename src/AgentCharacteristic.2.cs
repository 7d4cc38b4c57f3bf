/// <summary>
/// ガチャなどから生成される初期のステータス
/// </summary>
public enum AgentCharacteristic
{
    /// <summary>
    /// 特になし
    /// </summary>
    None = 0,
    /// <summary>
    /// 初心者向け
    /// </summary>
    ForBeginner = 1,
}
