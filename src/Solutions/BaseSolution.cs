/*
 * Holds a solution's name, description and numeric id behind ISolution. Both constructors start
 * from empty strings and id -1; the copy constructor then takes all three values from the given
 * instance, or keeps the defaults when it is null. GetSolutionAsync completes at once with null
 * and RunSolutionAsync throws NotSupportedException, so this type carries data but runs nothing.
 */
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Solutions
{
     public class BaseSolution :ISolution
    {
        ///<summary>
        /// Constructor
        /// </summary>
        public BaseSolution()
        {
            MakeNew();
        }
        ///<summary>
        /// Constructor
        /// </summary>
        public BaseSolution(BaseSolution inComing)
        {
            MakeNew();

            if (inComing != null)
            {
                Name = inComing.Name;
                Description = inComing.Description;
                SolutionId = inComing.SolutionId;
            }
        }
        private void MakeNew()
        {
            Name=string.Empty;
            Description=string.Empty;
            // -1 stays the id until a caller or the copy constructor sets another value.
            SolutionId=-1;
        }
        #region Public Variables
        ///<summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        ///<summary>
        /// Gets or sets the Description.
        /// </summary>
        public string Description
        {
            get;
            set;
        }
        ///<summary>
        /// Gets or sets the SolutionId.
        /// </summary>
        public int SolutionId
        {
            get;
            set;
        }
        #endregion

        public Task<ISolution> GetSolutionAsync()
        {
            return Task.FromResult((ISolution) null);
        }

        public Task<BaseDiagnosticResult> RunSolutionAsync()
        {
            throw new System.NotSupportedException();
        }
    }
}
