using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview;

namespace BraraTia.SoundMaker.Preview.MCS
{
    /// <summary>
    /// MCSSound
    /// </summary>
    public class MCSSound : CommSound
    {
        public MCSSound() { }
        public static new MCSSound Instance { get; set; }
        public event EventHandler<ConnectionChangedEventArgs> ViewerConnectionChanged;
        public event EventHandler<ConnectionChangedEventArgs> SndEditConnectionChanged;
        public void Play(uint previewPlayerIndex) { throw new NotImplementedException(); }
        public void Pause(uint previewPlayerIndex) { throw new NotImplementedException(); }
        public void Stop(uint previewPlayerIndex) { throw new NotImplementedException(); }
        public void SetSoundLabel(PreviewPlayerCafe previewPlayer) { throw new NotImplementedException(); }
        public void SetSoundLabels(PreviewPlayerManagerCafe manager) { throw new NotImplementedException(); }
        public void GetSoundInformations(PreviewPlayerInformationCollectionCafe informations) { throw new NotImplementedException(); }
        public void SetPreviewPlayerParameter() { throw new NotImplementedException(); }
        public void SetPreviewPlayerParameter(PreviewPlayerCafe previewPlayer) { throw new NotImplementedException(); }
        public void GetSeqVariables(SeqVariableContainerCafe variables) { throw new NotImplementedException(); }
        public void GetSeqVariables(SeqVariableContainerCollectionCafe containers) { throw new NotImplementedException(); }
        public void SetSeqVariables(SeqVariableContainerCafe variables) { throw new NotImplementedException(); }
        public void SetSeqVariables(SeqVariableContainerCollectionCafe containers) { throw new NotImplementedException(); }
        public void SetEffectParameters() { throw new NotImplementedException(); }
    }
}
