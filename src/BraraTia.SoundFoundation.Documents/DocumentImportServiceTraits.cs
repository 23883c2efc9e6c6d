namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// ドキュメントインポートサービスのトレイトです。インポートは使わないため中身はありません。
    /// </summary>
    public class DocumentImportServiceTraits
    {
    }
}
