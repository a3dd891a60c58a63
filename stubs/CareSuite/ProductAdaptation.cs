// Stand-in for Care Suite's product adaptation service IPapi, through which the host gives plug-ins the
// connected phone (the Product API's IProduct) and tells them when its state changes; Papi does that work.
using System;
using Nokia.ProductApi.Product;

namespace Nokia.CareSuite.ProductAdaptation
{
    /// <summary>The state of the product connection.</summary>
    public sealed class PapiState
    {
        public PapiState(bool isReady)
        {
            this.IsReady = isReady;
        }

        public bool IsReady { get; private set; }
    }

    public sealed class PapiStateChangedEventArgs : EventArgs
    {
        public PapiStateChangedEventArgs(PapiState oldState, PapiState newState)
        {
            this.NewState = newState;
        }

        public PapiState NewState { get; private set; }
    }

    /// <summary>Care Suite service that gives access to the connected product.</summary>
    public interface IPapi
    {
        event EventHandler<PapiStateChangedEventArgs> StateChanged;

        PapiState GetState();

        IProduct GetProduct();

        void SuppressEvents();

        void ResumeEvents();

        void Refresh();
    }

    /// <summary>Holds the connected product, or none, and raises StateChanged unless events are suppressed.</summary>
    public sealed class Papi : IPapi
    {
        private IProduct product;
        private bool eventsSuppressed;

        public event EventHandler<PapiStateChangedEventArgs> StateChanged;

        /// <summary>Gets or sets the connected product; null when no product is connected.</summary>
        public IProduct Product
        {
            get
            {
                return this.product;
            }

            set
            {
                PapiState oldState = this.GetState();
                this.product = value;
                this.OnStateChanged(oldState);
            }
        }

        public PapiState GetState()
        {
            return new PapiState(this.product != null);
        }

        public IProduct GetProduct()
        {
            return this.product;
        }

        public void SuppressEvents()
        {
            this.eventsSuppressed = true;
        }

        public void ResumeEvents()
        {
            this.eventsSuppressed = false;
        }

        public void Refresh()
        {
            this.OnStateChanged(this.GetState());
        }

        private void OnStateChanged(PapiState oldState)
        {
            EventHandler<PapiStateChangedEventArgs> handler = this.StateChanged;
            if (!this.eventsSuppressed && handler != null)
            {
                handler(this, new PapiStateChangedEventArgs(oldState, this.GetState()));
            }
        }
    }
}
