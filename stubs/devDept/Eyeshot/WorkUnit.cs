// Stand-in for devDept Eyeshot's background work unit (devDept.Eyeshot.WorkUnit), the viewport's
// layer and entity lists, and the mesh display settings that the callers set. The work runs when
// the host runs it; the viewport keeps the layers and entities added to it and draws nothing.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace devDept.Eyeshot
{
    public enum colorMethodType
    {
        byLayer,
        byEntity,
        byParent,
    }

    public abstract class WorkUnit
    {
        /// <summary>The last progress reported: percent done, step size and text.</summary>
        public int Progress { get; private set; }

        public string ProgressText { get; private set; }

        protected abstract void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs);

        protected virtual void WorkCompleted(ViewportLayout viewportLayout)
        {
        }

        /// <summary>Runs the work on the calling thread, then completes it on the viewport.</summary>
        public void Run(ViewportLayout viewportLayout)
        {
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            var args = new DoWorkEventArgs(null);
            DoWork(worker, args);
            if (!args.Cancel)
            {
                WorkCompleted(viewportLayout);
            }
        }

        protected void UpdateProgress(int progress, int step, string text, BackgroundWorker worker)
        {
            Progress = progress;
            ProgressText = text;
        }

        protected bool Canceled(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            if (worker != null && worker.CancellationPending)
            {
                doWorkEventArgs.Cancel = true;
                return true;
            }
            return false;
        }
    }

    public partial class Layer
    {
        public Layer(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public partial class LayerKeyedCollection : List<Layer>
    {
        public void Add(string name) => Add(new Layer(name));
    }

    public partial class EntityList : List<Entities.Entity>
    {
        public void AddRange(IEnumerable<Entities.Entity> entities, string layerName)
        {
            foreach (var entity in entities)
            {
                entity.LayerName = layerName;
                Add(entity);
            }
        }
    }

    public partial class ViewportLayout
    {
        public LayerKeyedCollection Layers { get; } = new LayerKeyedCollection();

        public EntityList Entities { get; } = new EntityList();

        public void ZoomFit()
        {
        }
    }
}

namespace devDept.Eyeshot.Entities
{
    public abstract partial class Entity
    {
        public string LayerName { get; set; }

        public colorMethodType ColorMethod { get; set; }

        public Color Color { get; set; }
    }

    public partial class Mesh : Entity
    {
        public enum natureType
        {
            Plain,
            Smooth,
            ColorPlain,
            ColorSmooth,
            RichPlain,
            RichSmooth,
            MulticolorPlain,
            MulticolorSmooth,
        }

        public enum edgeStyleType
        {
            None,
            Free,
            Sharp,
        }

        public Mesh(natureType nature)
        {
            Nature = nature;
        }

        public natureType Nature { get; }

        public edgeStyleType EdgeStyle { get; set; }
    }
}
