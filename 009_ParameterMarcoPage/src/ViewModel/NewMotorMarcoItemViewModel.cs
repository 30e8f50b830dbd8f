/*
 * One row of the motor-macro table: Group starts with iGroupTypeCount empty strings, one per motor
 * group, so NewMotorMarcoViewModel can fill the cells by index.
 */
using System.Collections.Generic;

namespace ParameterMarcoPage.ViewModel
{
    class NewMotorMarcoItemViewModel : ViewModelBase
    {
        public NewMotorMarcoItemViewModel(Model.NewMotorMarcoModel model,int iGroupTypeCount)
        {
            for (int i = 0; i < iGroupTypeCount; i++ )
            {
                _group.Add("");
            }
        }
        public List<string> Group
        {
            set
            {
                _group = value;
            }
            get 
            {
                return _group;
            }
        }
            
        private List<string> _group = new List<string>();
    }
}
