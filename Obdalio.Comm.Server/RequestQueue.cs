using System.Collections.Concurrent;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Requests run in arrival order on one background thread; requests written while the queue
    /// is stopped are dropped. The process action handles its own exceptions.
    /// </summary>
    public class RequestQueue
    {
        readonly string _Name;
        readonly Action<IRequest> _Process;
        BlockingCollection<IRequest> _Queue;

        public RequestQueue(string name, Action<IRequest> process)
        {
            _Name = name;
            _Process = process;
        }

        public void Start()
        {
            if (_Queue != null)
                return;
            var queue = new BlockingCollection<IRequest>();
            _Queue = queue;
            new Thread(() =>
            {
                foreach (var request in queue.GetConsumingEnumerable())
                    _Process(request);
            })
            { IsBackground = true, Name = _Name }.Start();
        }

        public void Stop()
        {
            _Queue?.CompleteAdding();
            _Queue = null;
        }

        public void Add(IEnumerable<IRequest> requests)
        {
            var queue = _Queue;
            if (queue == null)
                return;
            foreach (var request in requests)
            {
                try
                {
                    queue.Add(request);
                }
                catch (InvalidOperationException)
                {
                    // Stop completed the queue meanwhile.
                }
            }
        }
    }
}
