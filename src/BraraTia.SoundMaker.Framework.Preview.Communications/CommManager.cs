using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// CommManager
    /// </summary>
    public class CommManager
    {
        public static CommManager Instance { get; set; }
        public bool IsConnected { get; set; }
        public string LastError { get; set; }
        public ConnectionState GetState() { throw new NotImplementedException(); }
        public void Terminate() { throw new NotImplementedException(); }
    }
}
