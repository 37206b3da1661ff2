/*
 * Defines a resource dictionary filled from RD_Icons.xaml, compiled at build time and hidden from
 * editor completion.
 */
namespace __XamlGeneratedCode__
{
	[Xamarin.Forms.Xaml.XamlFilePathAttribute("RD_Icons.xaml")]
	[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
	public partial class __Type7880db7bbfea4fd6beacf829f890352e : Xamarin.Forms.ResourceDictionary {
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		public __Type7880db7bbfea4fd6beacf829f890352e() {
			// Loads the XAML-defined resources; skipping this call leaves the dictionary empty.
			this.InitializeComponent();
		}
	}
}
