namespace Second.Elnevan.Api {
    /// <summary>
    /// Holds one success event and one error event for each fee query. The raise methods are
    /// internal, so code outside this assembly can subscribe to these events but can never raise
    /// them.
    /// </summary>
    public class FeesApiEvents
    {
        /// <summary>
        /// Triggered when BoardFee returns 200.
        /// BoardFee Success Response
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ApiResponseEventArgs> OnBoardFee;
        /// <summary>
        /// Triggered when BoardFee fails.
        /// Exception occurred when calling BoardFee
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ExceptionEventArgs> OnErrorBoardFee;

        /// <summary>
        /// Handlers receive this events object as the sender, not the FeesApi instance that made
        /// the request.
        /// </summary>
        internal void ExecuteOnBoardFee(FeesApi.BoardFeeApiResponse apiResponse)
        {
            // The null-conditional call reads the delegate once. With no subscribers nothing
            // happens, and an unsubscribe on another thread cannot cause a null dereference.
            // Handlers run synchronously on the calling thread. If one throws, later handlers are
            // skipped and the exception reaches whoever called this method.
            OnBoardFee?.Invoke(this, new Second.Elnevan.Client.ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorBoardFee(System.Exception exception)
        {
            // The exception is only wrapped and handed to subscribers. This method does not
            // rethrow it, whether or not anyone is subscribed.
            OnErrorBoardFee?.Invoke(this, new Second.Elnevan.Client.ExceptionEventArgs(exception));
        }
        /// <summary>
        /// Triggered when LightningReceiveFee returns 200.
        /// LightningReceiveFee Success Response
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ApiResponseEventArgs> OnLightningReceiveFee;
        /// <summary>
        /// Triggered when LightningReceiveFee fails.
        /// Exception occurred when calling LightningReceiveFee
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ExceptionEventArgs> OnErrorLightningReceiveFee;

        /// <summary>
        /// Each raise method below follows the same pattern as the BoardFee pair above. It does
        /// nothing without subscribers, and a handler's exception escapes to the caller.
        /// </summary>
        internal void ExecuteOnLightningReceiveFee(FeesApi.LightningReceiveFeeApiResponse apiResponse)
        {
            OnLightningReceiveFee?.Invoke(this, new Second.Elnevan.Client.ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorLightningReceiveFee(System.Exception exception)
        {
            OnErrorLightningReceiveFee?.Invoke(this, new Second.Elnevan.Client.ExceptionEventArgs(exception));
        }
        /// <summary>
        /// Triggered when LightningSendFee returns 200.
        /// LightningSendFee Success Response
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ApiResponseEventArgs> OnLightningSendFee;
        /// <summary>
        /// Triggered when LightningSendFee fails.
        /// Exception occurred when calling LightningSendFee
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ExceptionEventArgs> OnErrorLightningSendFee;

        internal void ExecuteOnLightningSendFee(FeesApi.LightningSendFeeApiResponse apiResponse)
        {
            OnLightningSendFee?.Invoke(this, new Second.Elnevan.Client.ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorLightningSendFee(System.Exception exception)
        {
            OnErrorLightningSendFee?.Invoke(this, new Second.Elnevan.Client.ExceptionEventArgs(exception));
        }
        /// <summary>
        /// Triggered when OffboardAllFee returns 200.
        /// OffboardAllFee Success Response
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ApiResponseEventArgs> OnOffboardAllFee;
        /// <summary>
        /// Triggered when OffboardAllFee fails.
        /// Exception occurred when calling OffboardAllFee
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ExceptionEventArgs> OnErrorOffboardAllFee;

        internal void ExecuteOnOffboardAllFee(FeesApi.OffboardAllFeeApiResponse apiResponse)
        {
            OnOffboardAllFee?.Invoke(this, new Second.Elnevan.Client.ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorOffboardAllFee(System.Exception exception)
        {
            OnErrorOffboardAllFee?.Invoke(this, new Second.Elnevan.Client.ExceptionEventArgs(exception));
        }
        /// <summary>
        /// Triggered when OffboardFee returns 200.
        /// OffboardFee Success Response
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ApiResponseEventArgs> OnOffboardFee;
        /// <summary>
        /// Triggered when OffboardFee fails.
        /// Exception occurred when calling OffboardFee
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ExceptionEventArgs> OnErrorOffboardFee;

        internal void ExecuteOnOffboardFee(FeesApi.OffboardFeeApiResponse apiResponse)
        {
            OnOffboardFee?.Invoke(this, new Second.Elnevan.Client.ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorOffboardFee(System.Exception exception)
        {
            OnErrorOffboardFee?.Invoke(this, new Second.Elnevan.Client.ExceptionEventArgs(exception));
        }
        /// <summary>
        /// Triggered when OnchainFeeRates returns 200.
        /// OnchainFeeRates Success Response
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ApiResponseEventArgs> OnOnchainFeeRates;
        /// <summary>
        /// Triggered when OnchainFeeRates fails.
        /// Exception occurred when calling OnchainFeeRates
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ExceptionEventArgs> OnErrorOnchainFeeRates;

        /// <summary>
        /// Every raise builds a fresh event-args object, so no two calls ever pass handlers the
        /// same instance.
        /// </summary>
        internal void ExecuteOnOnchainFeeRates(FeesApi.OnchainFeeRatesApiResponse apiResponse)
        {
            OnOnchainFeeRates?.Invoke(this, new Second.Elnevan.Client.ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorOnchainFeeRates(System.Exception exception)
        {
            OnErrorOnchainFeeRates?.Invoke(this, new Second.Elnevan.Client.ExceptionEventArgs(exception));
        }
        /// <summary>
        /// Triggered when SendOnchainFee returns 200.
        /// SendOnchainFee Success Response
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ApiResponseEventArgs> OnSendOnchainFee;
        /// <summary>
        /// Triggered when SendOnchainFee fails.
        /// Exception occurred when calling SendOnchainFee
        /// </summary>
        public event System.EventHandler<Second.Elnevan.Client.ExceptionEventArgs> OnErrorSendOnchainFee;

        internal void ExecuteOnSendOnchainFee(FeesApi.SendOnchainFeeApiResponse apiResponse)
        {
            OnSendOnchainFee?.Invoke(this, new Second.Elnevan.Client.ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorSendOnchainFee(System.Exception exception)
        {
            OnErrorSendOnchainFee?.Invoke(this, new Second.Elnevan.Client.ExceptionEventArgs(exception));
        }
    }
}
