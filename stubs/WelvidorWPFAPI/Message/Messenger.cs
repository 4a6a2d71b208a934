// Replaces Welvidor.WPFAPI's Messenger (maker's WPF library): delivers each sent message to every registered observer of its type.
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.WPFAPI.Message
{
    public partial class Messenger
    {
        private readonly List<object> m_observers = new List<object>();

        public static Messenger Default { get; } = new Messenger();

        public void Register(object observer)
        {
            lock (m_observers)
            {
                if (!m_observers.Contains(observer))
                    m_observers.Add(observer);
            }
        }

        /// <summary>Registers the observer for messages of type T (it must be an IObserver of T).</summary>
        public void Register<T>(IObserver<T> observer)
        {
            Register((object)observer);
        }

        public void UnRegister(object observer)
        {
            lock (m_observers)
                m_observers.Remove(observer);
        }

        public void Send<T>(T message)
        {
            List<IObserver<T>> targets;
            lock (m_observers)
                targets = m_observers.OfType<IObserver<T>>().ToList();
            foreach (IObserver<T> observer in targets)
                observer.HandleMessage(message);
        }
    }
}
