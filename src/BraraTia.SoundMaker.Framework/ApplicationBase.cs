using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// ApplicationBase
    /// </summary>
    public abstract class ApplicationBase
    {
        protected ApplicationBase(IApplicationTraits traits) { }
        public static ApplicationBase Instance { get; set; }
        public IApplicationTraits Traits { get; set; }
        public SoundProjectService ProjectService { get; set; }
        public DocumentService DocumentService { get; set; }
        public BankServiceManager BankServices { get; set; }
        protected virtual object CreateService(Type serviceType) { throw new NotImplementedException(); }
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
