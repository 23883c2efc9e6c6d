/*
 * Holds nine settable strings with no logic or defaults: document type names for a sound project,
 * a sound set and a bank, plus file extensions for those three and for text sequence sounds, bank
 * includes and C++ sound ID headers.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 中間ファイル (プロジェクト、サウンドセット、バンク) の種類名と拡張子をまとめたトレイトです。
    /// </summary>
    public class SoundIntermediateOutputTraits
    {
        public string SoundProjectDocumentTypeName { get; set; }
        public string SoundSetDocumentTypeName { get; set; }
        public string BankDocumentTypeName { get; set; }
        public string SoundProjectFileExtension { get; set; }
        public string SoundSetFileExtension { get; set; }
        public string BankFileExtension { get; set; }
        public string TextSequenceSoundFileExtension { get; set; }
        public string BankIncludeFileExtension { get; set; }
        public string SoundIDCppHeaderFileExtension { get; set; }
    }
}
