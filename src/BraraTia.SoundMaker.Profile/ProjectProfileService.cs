using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Profile
{
    /// <summary>
    /// ProjectProfileService
    /// </summary>
    public class ProjectProfileService
    {

        /// <summary>
        /// MeasureWaveReferenceCount
        /// </summary>
        public class MeasureWaveReferenceCount
        {

            /// <summary>
            /// Data
            /// </summary>
            public class Data
            {
                public void Count(int bankNo, int programNo, int key, int velocity) { throw new NotImplementedException(); }
            }
        }
    }
}
