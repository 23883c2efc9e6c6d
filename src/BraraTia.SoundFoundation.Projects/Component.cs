using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundMaker.Preview;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Component
    /// </summary>
    public class Component
    {
        public Component Parent { get; set; }
        public bool IsEnabled { get; set; }
        public IParameterDictionary Parameters { get; set; }
        public ObservableCollection<Component> Children { get; set; }
    }
}
