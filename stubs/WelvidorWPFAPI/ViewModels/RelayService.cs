// Replaces Welvidor.WPFAPI's RelayService (maker's WPF library): a service that relays a request to delegates.
using System;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class RelayService<TRequest, TResponse, TCanRequest>
    {
        private readonly Func<TRequest, TResponse> m_execute;
        private readonly Func<TCanRequest, bool> m_canExecute;

        public RelayService(Func<TRequest, TResponse> execute, Func<TCanRequest, bool> canExecute)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public bool CanExecute(TCanRequest request) => m_canExecute == null || m_canExecute(request);

        public TResponse Execute(TRequest request) => m_execute(request);
    }
}
