namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// ナンバープレート返却モデル
    /// </summary>
    /// <seealso cref="BelriTroApiModels.Models.CommonModels.LicensePlate"/>
    public class LicensePlateViewModel
    {
        /// <summary>
        /// ID (非会員時該当データがあった場合のみ
        /// </summary>
        public long? Id { get; set; }
        /// <summary>
        /// 陸運支局等の名称 日本語2文字以下の地域名のみ。 例） 習志野
        /// </summary>
        public string Place { get; set; }
        /// <summary>
        /// 分類番号 数字3桁
        /// </summary>
        public string ClassNumber { get; set; }
        /// <summary>
        /// かな 日本語1文字（ひらがなと半角大文字英語のみ）
        /// </summary>
        public string Kana { get; set; }
        /// <summary>
        /// 一連指定番号 数字4桁
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 表示用の一連指定番号 数字4桁
        /// </summary>
        public string DisplayNumber { get; set; }

        /// <summary>
        /// 画像キー 精算した場合の車番画像のキー ※精算をしてい無ければ空文字
        /// </summary>
        public string ImageKey { get; set; }
    }
}
