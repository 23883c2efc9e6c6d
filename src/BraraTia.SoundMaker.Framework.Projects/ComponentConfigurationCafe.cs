using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// ComponentConfigurationCafe
    /// </summary>
    public class ComponentConfigurationCafe
    {
        public static ComponentConfigurationCafe Instance { get; set; }
        public void Initialize() { throw new NotImplementedException(); }
    }
}
