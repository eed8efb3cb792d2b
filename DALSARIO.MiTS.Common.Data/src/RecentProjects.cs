/*
 * Keeps the most-recent-first list of project paths, stored one per line in a text file in the log
 * output directory. The list is loaded in the constructor and rewritten after each change. Entries
 * whose files no longer exist are removed first when the setting asks for it. I/O errors during
 * reading or writing are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using DALSARIO.Utilities.Logs;



namespace DALSARIO.MiTS.Common.Data;

public class RecentProjects : IRecentProjectsContainer
{
    private readonly UserSettings.RecentFiles _settings;
    
    private const string RecentProjectsFile = "RecentProjects.txt";

    public System.Collections.ObjectModel.ObservableCollection<string> Projects { get; }

    public RecentProjects(UserSettings.RecentFiles settings)
    {
        _settings = settings;

        Projects = new System.Collections.ObjectModel.ObservableCollection<string>();

        try
        {
            // OpenOrCreate leaves an empty file on first run, so the read loop simply adds
            // nothing.
            using var fileStream = OpenFile(FileMode.OpenOrCreate);
            using var streamReader = new StreamReader(fileStream);
            
            string s;
            while((s = streamReader.ReadLine()) != null)
            {
                Projects.Add(s);
            }
        }
        catch (IOException) {}

        PurgeProjects();
    }

    public void Add(string file)
    {
        PurgeProjects();

        if (Projects.Contains(file))
        {
            Projects.Move(Projects.IndexOf(file), 0);
        }
        else
        {
            // With MaxFiles 5 and six entries, the sixth is dropped and the new path is inserted,
            // leaving six.
            if (Projects.Count > _settings.MaxFiles)
            {
                Projects.RemoveAt(_settings.MaxFiles);
            }

            Projects.Insert(0, file);
        }
        
        WriteToDisk();
    }

    private void WriteToDisk()
    {
        try
        {
            using var fileStream = OpenFile(FileMode.Create);
            using var streamWriter = new StreamWriter(fileStream);
            
            foreach(string t in Projects)
                streamWriter.WriteLine(t);
        }
        catch (IOException) {}
    }

    public void RemoveMissingProjectAction()
    {
        // Iterates over a copy, because removing from Projects while enumerating it would throw.
        foreach (string project in Projects.ToList())
        {
            if (!File.Exists(project))
            {
                Projects.Remove(project);
            }
        }

        WriteToDisk();
    }
    
    private void PurgeProjects()
    {
        if (!_settings.RemoveMissingFiles)
            return;
        
        RemoveMissingProjectAction();
    }

    private FileStream OpenFile(FileMode mode, int retryCount = 10)
    {
        if (!Directory.Exists(ErrorLogger.OutputDirectory))
            Directory.CreateDirectory(ErrorLogger.OutputDirectory);
        
        // Makes at least one attempt, waiting 50 ms between attempts. On the last attempt the
        // exception filter is false, so that IOException reaches the caller. The throw after the
        // loop is therefore never reached.
        for (int i = 0; i < Math.Max(1, retryCount); i++)
        {
            try
            {
                return File.Open(GetFileName(), mode);
            }
            catch (IOException) when ( i < retryCount - 1)
            {
                System.Threading.Thread.Sleep(50);
                continue;
            }
        }

        throw new InvalidProgramException("Shouldn't be reached");
    }

    private string GetFileName()
    {
        return Path.Combine(ErrorLogger.OutputDirectory, RecentProjectsFile);
    }
}
