/*
 * Asynchronous contract for reading, replacing and single-item deleting of Occupation records and
 * location code strings.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface ICareerProfileService
    {
        Task<List<Occupation>> GetOccupations();

        Task<List<string>> GetLocations();

        /// <summary>
        /// Both replace calls answer with a list of strings rather than with the saved items.
        /// </summary>
        Task<List<string>> ReplaceOccupations(List<Occupation> occupations);
        Task<List<string>> ReplaceLocations(List<string> codes);

        Task DeleteLocation(string code);

        Task DeleteOccupation(string code);
    }
}
