using System;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Refit;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// A Refit API object (ISellaNiaApi, IMapServiceApi) that sends each call through a client
    /// built over the provider's HttpClient of the moment, so that a repository holding it follows
    /// sign-in, sign-out and token refresh as the ones that read the provider on each call do.
    /// </summary>
    public class CurrentClientApi<TApi> : DispatchProxy where TApi : class
    {
        private Func<HttpClient> _currentClient;

        public static TApi For(Func<HttpClient> currentClient)
        {
            var api = Create<TApi, CurrentClientApi<TApi>>();
            ((CurrentClientApi<TApi>)(object)api)._currentClient = currentClient;
            return api;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            try
            {
                return targetMethod.Invoke(RestService.For<TApi>(_currentClient(), BaseWebRepository.RefitSettings), args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Throw(e.InnerException);
                throw;
            }
        }
    }
}
