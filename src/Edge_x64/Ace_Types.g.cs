#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace Interop.Ace
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute("7604359E-B3FC-42DD-B8FB-4F23CFA201EA", "Interop.Ace.Ace_CursorTypes")]
    public enum Ace_CursorTypes : int
    {
        
        Ace_CursorUnknown = 0,
        
        Ace_CursorJawsUIA = 1,
        
        Ace_CursorInvisibleUIA = 2,
        
        Ace_CursorVirtualUIA = 3,
    }
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("7604359E-B3FC-42DD-B8FB-4F23CFA201EA", "Interop.Ace.Ace_Providers")]
    public enum Ace_Providers : int
    {
        
        Ace_ProviderNone = 0,
        
        Ace_ProviderEdge = 1,
        
        Ace_ProviderEdgeEdit = 2,
        
        Ace_ProviderGenericUIA = 3,
        
        Ace_ProviderKindle = 4,
    }
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("7604359E-B3FC-42DD-B8FB-4F23CFA201EA", "Interop.Ace.Ace_RestrictionTypes")]
    public enum Ace_RestrictionTypes : int
    {
        
        Ace_RestrictionUnknown = 0,
        
        Ace_RestrictionAppElement = 1,
        
        Ace_RestrictionContainerElement = 2,
        
        Ace_RestrictionElement = 3,
    }
}
