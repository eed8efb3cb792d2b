/*
 * Assigns a numbered graph vertex to every node name that appears as a pipe end, then turns each
 * pipe into an edge between those vertices. The constructor builds the node map from the pipe list
 * once, and Convert looks up both ends of each pipe in that map, so it relies on every pipe end
 * having been registered there; node properties that no pipe refers to get no vertex.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm;
using DALSARIO.LoopWin.Data;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.LoopWin.Engine {
    public class LoopWinDataConvertor {
        public List<NodeProperty> NodeProp { get; private set; }
        public List<PipeProperty> PipeProp { get; private set; }
        public LoopWinDataConvertor( List<NodeProperty> nodeProperties, List<PipeProperty> pipeProperties ) {
            NodeProp = nodeProperties;
            PipeProp = pipeProperties;
            NodeMarkMap = SetupNodeMap( pipeProperties );
        }

        public BiDictionary<Vertex, string> NodeMarkMap { get; private set; }

        public BiDictionary<Edge, PipeProperty> Convert() {
            BiDictionary<Edge, PipeProperty> result = new BiDictionary<Edge, PipeProperty>() ;
            foreach( var pipe in PipeProp ) {
                Vertex from = NodeMarkMap.GetBySecond( pipe.FromNode );
                Vertex to = NodeMarkMap.GetBySecond( pipe.ToNode );
                result.Add( new Edge( from, to ), pipe );
            }

            return result;
        }

        /// <summary>
        /// Vertex numbers follow first appearance, from-node before to-node: pipes A-B then B-C
        /// give A=0, B=1, C=2, and a repeated name keeps its first number.
        /// </summary>
        private static BiDictionary<Vertex, string> SetupNodeMap( List<PipeProperty> pipes ) {
            BiDictionary<Vertex, string> result = new BiDictionary<Vertex, string>();
            int incre = 0;
            foreach( var pipe in pipes ) {
                if( !result.TryGetBySecond( pipe.FromNode ) ) {
                    result.Add( new Vertex( incre ), pipe.FromNode );
                    incre++;
                }

                if( !result.TryGetBySecond( pipe.ToNode ) ) {
                    result.Add( new Vertex( incre ), pipe.ToNode );
                    incre++;
                }
            }

            return result;
        }
    }
}
