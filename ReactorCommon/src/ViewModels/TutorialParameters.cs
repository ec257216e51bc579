/*
 * Parameter object holding one TutorialEnum value in SinglePage.
 */
namespace Reactor.Common.ViewModels
{
    public class TutorialParameters
    {
        public TutorialEnum SinglePage { get; set; }
    }
}
