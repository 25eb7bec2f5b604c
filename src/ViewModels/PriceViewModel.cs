/*
 * Shows the price carried by PriceChanged messages. The constructor subscribes to the event
 * aggregator, and Handle copies each message's price into Price, whose notification updates
 * bindings. ShowPrice, which starts true, and PriceVisibility, which starts at Visible (the enum's
 * zero value), are plain notifying properties that this class never sets itself.
 */
using System.ComponentModel.Composition;
using System.Windows;
using ZalmeVia.Events;
using Caliburn.Micro;

namespace ZalmeVia.ViewModels
{
    [Export(typeof(PriceViewModel))]
    // ReSharper disable once InconsistentNaming
    internal class PriceViewModel : PropertyChangedBase, IShell, IHandle<PriceChanged>
    {
        private readonly IEventAggregator events;
        private double price;
        private Visibility priceVisibility;
        private bool showPrice = true;

        [ImportingConstructor]
        public PriceViewModel(IEventAggregator events)
        {
            this.events = events;
            events.Subscribe(this);
        }

        public void Handle(PriceChanged newPrice)
        {
            // Each message overwrites the previous price; nothing else in this class changes it.
            Price = newPrice.Price;
        }

        public double Price
        {
            get => price;
            set
            {
                price = value;
                NotifyOfPropertyChange(() => Price);
            }
        }

        public bool ShowPrice
        {
            get => showPrice;
            set
            {
                showPrice = value;
                NotifyOfPropertyChange(() => ShowPrice);
            }
        }

        public Visibility PriceVisibility
        {
            get => priceVisibility;
            set
            {
                priceVisibility = value;
                NotifyOfPropertyChange(() => PriceVisibility);
            }
        }
    }
}
