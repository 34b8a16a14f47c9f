/*
 * Describes an allowed input range for a keyboard: lower and upper bounds, the current unit, the
 * list of units to choose from, and whether choosing a unit is allowed. UnitRangDesc, GetDesc and
 * ToString all build the same text; for Lower 0 and Upper 100 it is "0~100" followed by the unit's
 * symbol. Units and UnitRangDesc carry JsonIgnore, so Newtonsoft.Json skips them, and a
 * deserialized range has Units null until it is set.
 */
using System.Collections.ObjectModel;
using PrinoTo.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Log;
using Newtonsoft.Json;
using System.Linq.Expressions;

namespace PrinoTo.Models
{
   public class KeyboardUnitRange:SimpleViewModel
   {
       double _Lower;
       double _Upper;
       Unit _CurrentUnit;
       ObservableCollection<Unit> _Units;
       bool _IsCanSelectUnit;
       string _UnitRangDesc;


       public double Lower
       {
           get { return _Lower; }
           set { SetPropertyValue(ref _Lower, value, () => Lower); }
       }


       public double Upper
       {
           get { return _Upper; }
           set { SetPropertyValue(ref _Upper, value, () => Upper); }
       }


       public Unit CurrentUnit
       {
           get { return _CurrentUnit; }
           set { SetPropertyValue(ref _CurrentUnit, value, () => CurrentUnit); }
       }

       [JsonIgnore]
       public ObservableCollection<Unit> Units
       {
           get { return _Units; }
           set { SetPropertyValue(ref _Units, value, () => Units); }
       }


       public bool IsCanSelectUnit
       {
           get { return _IsCanSelectUnit; }
           set { SetPropertyValue(ref _IsCanSelectUnit, value, () => IsCanSelectUnit); }
       }

       [JsonIgnore]
       public string UnitRangDesc
       {
           get
           {
               // Because && binds tighter than ||, the text is empty when either bound is NaN or
               // when both bounds are 0. Lower 5 with Upper 5 still gives "5~5" plus the symbol.
               // The numbers use the current culture's format.
               if((double.IsNaN(Lower)||double.IsNaN(Upper))||(Lower==Upper)&&Lower==0)
               {
                   return string.Empty;
               }
               else
               {
                   return Lower.ToString()+"~"+Upper.ToString()+CurrentUnit.Symbol;
               }
           }
           // The setter discards the value it receives, so the text always comes from Lower, Upper
           // and CurrentUnit.
           set
           {

           }

       }

       public string GetDesc()
       {
           if((double.IsNaN(Lower)||double.IsNaN(Upper))||(Lower==Upper)&&Lower==0)
               {
                   return string.Empty;
               }
               else
               {
                   return Lower.ToString()+"~"+Upper.ToString()+CurrentUnit.Symbol;
               }
       }

       public override string ToString()
       {
           if((double.IsNaN(Lower)||double.IsNaN(Upper))||(Lower==Upper)&&Lower==0)
               {
                   return string.Empty;
               }
               else
               {
                   return Lower.ToString()+"~"+Upper.ToString()+CurrentUnit.Symbol;
               }
       }
   }
}
