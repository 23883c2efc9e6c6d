using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// ComponentDictionary
    /// </summary>
    public class ComponentDictionary
    {
        public bool Contains(string name) { throw new NotImplementedException(); }
        public Component[] this[string name] { get { throw new NotImplementedException(); } }
    }
}
