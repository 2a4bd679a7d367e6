using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// アプリバージョン返却モデル
    /// </summary>
    public class VersionResponse
    {
        /// <summary>
        /// アプリバージョン
        /// </summary>
        public string Version { get; set; }
    }
}
