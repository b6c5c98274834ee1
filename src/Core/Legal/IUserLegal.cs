using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Legal
{
    /// <summary>
    /// The player's acceptance of the terms of use and consent to process personal data.
    /// </summary>
    public interface IUserLegal
    {
        bool HasGivenConsentToProcessPersonalData { get; }

        /// <summary>
        /// At start: asks for the terms of use (and then the consent) unless the current terms are
        /// accepted; false when consent was revoked or refused.
        /// </summary>
        Task<bool> PerformStartupCheck();

        /// <summary>
        /// Asks for consent unless it is already given; true when it is.
        /// </summary>
        Task<bool> TryGetConsentToProcessPersonalDataAsync();
    }
}
