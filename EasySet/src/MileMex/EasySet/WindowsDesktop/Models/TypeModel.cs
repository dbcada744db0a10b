/*
 * Plain data holder that pairs a name and a title with an observable list of ProgramItem entries
 * for binding.
 */
using System;  
using System.Collections.ObjectModel;  
using System.Windows;  
using MileMex.EasySet.WindowsDesktop.ViewModel;  
  
namespace MileMex.EasySet.WindowsDesktop.Models  
{  
    public class TypeModel  
    {  
        public string Name { get; set; }  
        public ObservableCollection<ProgramItem> Object { get; set; }  
        public string Title { get; set; }  
    }  
}  
