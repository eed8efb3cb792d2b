/*
 * Splits an ordered pipe list into runs of pipes that join end to end, as used for long sections.
 * Only neighbours in the list are joined, so connected pipes separated by an unrelated one end up
 * in different runs, and each run keeps the input order.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Engine {
    public class PipeLongSectGenerator {
        public List<PipeProperty> Pipes { get; }
        public PipeLongSectGenerator( params PipeProperty[] pipes ) : this( pipes.ToList() ) {
        }

        public PipeLongSectGenerator( List<PipeProperty> pipes ) {
            Pipes = pipes;
        }

        public List<List<PipeProperty>> Generate() {
            List<List<PipeProperty>> result = new List<List<PipeProperty>>();
            if( Pipes.Count == 0 ) {
                return result;
            }

            List<PipeProperty> current = new List<PipeProperty>() { Pipes[0] };
            string nextNode = string.Empty;
            for( int i = 1; i < Pipes.Count; i++ ) {
                // While a run holds only its first pipe, any shared end with the previous pipe
                // joins them, and nextNode becomes the end of the new pipe not shared with the
                // first, e.g. (A,B) then (C,B) gives C; later pipes must touch nextNode.
                if( current.Count == 1 && PipesConnect( Pipes[i - 1], Pipes[i] ) ) {
                    current.Add( Pipes[i] );
                    nextNode = Pipes[i].ToNode;
                    if( Pipes[i - 1].FromNode == Pipes[i].ToNode || Pipes[i - 1].ToNode == Pipes[i].ToNode ) {
                        nextNode = Pipes[i].FromNode;
                    }

                    continue;
                }

                if( current.Count > 1 ) {
                    if( Pipes[i].FromNode == nextNode || Pipes[i].ToNode == nextNode ) {
                        current.Add( Pipes[i] );
                        nextNode = Pipes[i].GetNextNode( nextNode );
                        continue;
                    }
                }

                // A pipe that fails to connect closes the run and starts the next one; the last
                // run is added after the loop.
                result.Add( current );
                current = new List<PipeProperty>() { Pipes[i] };
            }
            
            result.Add( current );

            return result;
        }
        
        private bool PipesConnect( PipeProperty one, PipeProperty two ) {
            return one.FromNode == two.FromNode || one.FromNode == two.ToNode
                                                || one.ToNode == two.FromNode || one.ToNode == two.ToNode;
        }
    }
}
