/*
 * Base for the application. Derived classes supply their configuration and trait objects through
 * the abstract hooks, and their services through CreateService. Each service property creates its
 * service on first read and caches it, so that first result is kept for later reads. The static
 * Instance lets other code reach the running application.
 */
using System;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// アプリケーションの基底クラスです。サービスは初めて使われるときに CreateService で作成します。
    /// </summary>
    public abstract class ApplicationBase
    {
        private readonly IApplicationTraits _traits;
        private DocumentService _documentService;
        private SoundProjectService _projectService;
        private BankServiceManager _bankServices;

        /// <summary>
        /// アプリケーションのトレイトを指定してインスタンスを初期化します。
        /// </summary>
        protected ApplicationBase(IApplicationTraits traits)
        {
            _traits = traits;
        }

        /// <summary>
        /// 実行中のアプリケーションを取得または設定します。
        /// </summary>
        public static ApplicationBase Instance { get; set; }

        /// <summary>
        /// アプリケーションのトレイトを取得します。
        /// </summary>
        public IApplicationTraits Traits
        {
            get { return _traits; }
        }

        /// <summary>
        /// サウンドプロジェクトサービスを取得します。
        /// </summary>
        public SoundProjectService ProjectService
        {
            get { return _projectService ?? (_projectService = (SoundProjectService)CreateService(typeof(SoundProjectService))); }
        }

        /// <summary>
        /// ドキュメントサービスを取得します。
        /// </summary>
        public DocumentService DocumentService
        {
            get { return _documentService ?? (_documentService = (DocumentService)CreateService(typeof(DocumentService))); }
        }

        /// <summary>
        /// バンクサービスを取得します。
        /// </summary>
        public BankServiceManager BankServices
        {
            // The key passed is typeof(BankService) but the result is cast to BankServiceManager,
            // so an override must return a BankServiceManager or null for that key, or the cast
            // throws InvalidCastException.
            get { return _bankServices ?? (_bankServices = (BankServiceManager)CreateService(typeof(BankService))); }
        }

        /// <summary>
        /// 指定された型のサービスを作成します。
        /// </summary>
        /// <param name="serviceType">サービスの型。</param>
        /// <returns>サービスのインスタンス。作成できない場合は null。</returns>
        protected virtual object CreateService(Type serviceType)
        {
            // A null result leaves the cache field null, so with this default every property read
            // calls CreateService again and returns null.
            return null;
        }

        /// <summary>
        /// The hooks from here on are abstract, so each concrete application must provide its
        /// configurations, document service traits, and run and exit behavior.
        /// </summary>
        protected abstract AppConfiguration CreateAppConfiguration();

        protected abstract SoundProjectConfiguration CreateProjectConfiguration();

        protected abstract PresetListColumnsConfiguration CreatePresetListColumnsConfiguration();

        protected abstract BookmarkConfiguration CreateBookmarkConfiguration();

        protected abstract IDocumentServiceTraits CreateDocumentServiceTraits();

        protected abstract DocumentImportServiceTraits CreateDocumentImportServiceTraits();

        protected abstract void RunApplication(string[] args);

        protected abstract bool ExitApplication();
    }
}
