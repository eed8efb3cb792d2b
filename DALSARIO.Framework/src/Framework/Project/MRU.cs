using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DALSARIO.Framework.Project
{
    /// <summary>
    /// A most-recently-used file list stored one entry per line at MRUFilePath. The newest entry is
    /// last and the list is capped at MaxStoredFileCount.
    /// </summary>
    public sealed class MRU
    {
        /// <summary>
        /// Gets or creates the MRU list with the given id
        /// </summary>
        /// <param name="id">id</param>
        public static MRU Acquire(string id)
        {
            if (_mruList.ContainsKey(id))
            {
                return _mruList[id];
            }
            else
            {
                _mruList.Add(id, new MRU());
                return _mruList[id];
            }
        }
        private static Dictionary<string, MRU> _mruList = new Dictionary<string, MRU>();

        public string MRUFilePath = "";
        public int MaxStoredFileCount = 20;

        private object mruLock = new object();
        private ReaderWriterLock rwLock = new ReaderWriterLock();

        public MRU()
        {
            
        }

        public IList<string> GetList()
        {
            return getMRUList();
        }

        public void UpdateMRUList(string newEntry)
        {
            // get filename
            string filename = MRUFilePath;

            //Get current list
            List<string> lstMRUEntries = getMRUList();

            //Check to see if name exists
            if (lstMRUEntries.Contains(newEntry))
            {
                // Removing the entry first moves an existing entry to the end instead of
                // duplicating it.
                lstMRUEntries.Remove(newEntry);
            }

            //Add entry to end of list
            lstMRUEntries.Add(newEntry);

            //Check to see if MRU list is full, if so delete oldest entry
            if (lstMRUEntries.Count > MaxStoredFileCount)
            {
                // Only one entry is dropped, which is enough because each call adds at most one.
                lstMRUEntries.RemoveAt(0); //as it's FIFO the first item is the oldest 
            }

            //Save MRU list if we are not in read lock which may be because we are opening a project from MRU list
            if (!rwLock.IsWriterLockHeld && !rwLock.IsReaderLockHeld)
            {
                // Throws ApplicationException if the lock is not granted within 500 ms.
                rwLock.AcquireWriterLock(500);
                try
                {
                    using (FileStream fileStream = File.Create(filename))
                    {
                        StreamWriter myStreamWriter = null;
                        try
                        {
                            myStreamWriter = new StreamWriter(fileStream);
                            foreach (string project in lstMRUEntries)
                            {
                                myStreamWriter.WriteLine(project);
                            }
                        }
                        finally
                        {
                            myStreamWriter.Close();
                        }
                    }
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        private List<string> getMRUList()
        {
            string filename = MRUFilePath;
            bool FileExists = File.Exists(filename);

            // A missing file gives an empty list, not an error.
            if (!FileExists) return new List<string>();

            if (!rwLock.IsWriterLockHeld)
            {
                try
                {
                    rwLock.AcquireReaderLock(1000);

                    List<string> lstMRUEntries = new List<string>();
                    StreamReader myStreamReader = null;
                    try
                    {
                        myStreamReader = new StreamReader(filename);
                        while (!myStreamReader.EndOfStream)
                        {
                            string s = myStreamReader.ReadLine();
                            lstMRUEntries.Add(s);
                        }
                    }
                    finally
                    {
                        myStreamReader.Close();
                    }
                    return lstMRUEntries;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

            // Returns an empty list when this thread holds the writer lock, so a read during a
            // write sees nothing.
            return new List<string>();
        }
    }
}
