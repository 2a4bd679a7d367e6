namespace BelriTro.Models
{
    /// <summary>
    /// ログの優先度
    /// </summary>
    public enum Priority
    {
        None
    }
}
