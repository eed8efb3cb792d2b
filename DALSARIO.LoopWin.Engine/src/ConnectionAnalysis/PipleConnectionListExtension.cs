/*
 * Links every connection to each other one sharing a vertex, then derives each connection's
 * internal sources.
 */
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    //Connection manager
    internal static class PipleConnectionListExtension
    {
        public static void GenerateConnection(this List<PipeConnection> pipeList)
        {
            for (int i = 0; i < pipeList.Count; i++)
            {
                pipeList[i].GenConnection(pipeList);
            }
            // This is a separate pass because SetIntSources reads NodeConnection, which later
            // connections still extend.
            pipeList.ForEach(pipe => pipe.SetIntSources());
        }
    }
}
