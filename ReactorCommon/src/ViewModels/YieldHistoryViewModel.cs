/*
 * Shows the yield calculation history for the current reactor, newest first, with expandable rows.
 * Start loads the reactor from the device database and builds Items, so Items is null until Start
 * runs. CollapseExpandCommand inserts or removes a detail row directly below a calculation row and
 * tells the view through two interactions: Interaction carries the index of an inserted row, and
 * RemoveInteraction carries the index of the parent row whose detail was removed.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;

namespace Reactor.Common.ViewModels
{
    public class YieldHistoryViewModel : BaseViewModel
    {
        private readonly IDeviceDataManager _deviceManager;
        private readonly IYieldCalculatorService _calculatorService;
        private ReactorModel _reactor;
        private IMvxCommand _collapseExpandCommand;
        private MvxInteraction<int> _interaction = new MvxInteraction<int>();
        private MvxInteraction<int> _removeInteraction = new MvxInteraction<int>();

        public YieldHistoryViewModel(IDeviceDataManager deviceManager, IYieldCalculatorService calculatorService)
        {
            _deviceManager = deviceManager;
            _calculatorService = calculatorService;

            PageTitle = Resources.StringRes.YieldHistory;
        }

        public ObservableCollection<BaseYieldHistoryItemModel> Items { get; set; }
        public string ReactorName => _reactor?.DeviceDataModel?.SystemName;

        public override void Start()
        {
            base.Start();

            Mvx.IoCProvider
                .Resolve<IAnalytics>()
                .LogEvent(AnalyticsEvents.OPEN_YIELD_HISTORY_SCREEN);

            _reactor = _deviceManager.ReadCurrentReactorFromDatabase();
            // Items is replaced once here, not cleared and refilled; sorting CalculationDateTime
            // descending puts the latest calculation at index 0.
            Items = new ObservableCollection<BaseYieldHistoryItemModel>(_calculatorService.GetYieldCalculations(_reactor.IMEI)
                .OrderByDescending(c => c.CalculationDateTime));
        }

        public IMvxInteraction<int> Interaction => _interaction;
        public IMvxInteraction<int> RemoveInteraction => _removeInteraction;

        public IMvxCommand CollapseExpandCommand =>
            _collapseExpandCommand ?? (_collapseExpandCommand =
                new MvxCommand<BaseYieldHistoryItemModel>((BaseYieldHistoryItemModel item) =>
                    {
                        if (item is YieldCalculationModel yieldItem)
                        {
                            var index = Items.IndexOf(yieldItem);

                            // A calculation row's detail always sits at index + 1 while it is
                            // expanded; the flag is flipped only after the list has changed.
                            if (!yieldItem.Expanded)
                            {
                                // Example: expanding the row at index 2 inserts the detail at 3
                                // and raises Interaction with 3; collapsing it removes index 3 and
                                // raises RemoveInteraction with 2.
                                Items.Insert(index + 1, new YieldHistoryDetailModel()
                                {
                                    AverageThickness = item.AverageThickness,
                                    Height = item.Height,
                                    Width = item.Width,
                                    Cycles = item.Cycles
                                });
                                _interaction.Raise(index + 1);
                            }
                            else
                            {
                                Items.RemoveAt(index + 1);
                                _removeInteraction.Raise(index);
                            }

                            yieldItem.Expanded = !yieldItem.Expanded;
                        }
                        else if (item is YieldHistoryDetailModel detailItem)
                        {
                            // Tapping the detail row itself also collapses it: the parent is the
                            // row just above, at detailIndex - 1.
                            var detailIndex = Items.IndexOf(detailItem);

                            Items.RemoveAt(detailIndex);
                            _removeInteraction.Raise(detailIndex - 1);

                            //collapse expanded parent
                            (Items[detailIndex - 1] as YieldCalculationModel).Expanded = false;

                        }
                    }
                ));
    }
}
