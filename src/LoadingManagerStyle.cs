/// <summary>
/// Declares the two image file names that the loading screen looks up in the media folder, as style
/// entries valid for every template. Each Value is the file name, and
/// GetAll&lt;LoadingManagerStyle&gt; returns both through reflection.
/// </summary>
public class LoadingManagerStyle : InfosEnum
	{
		protected LoadingManagerStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All)
		{
		}

		public override EnumerationType GetEnumType()
		{
			return EnumerationType.Style;
		}

		public override MenuType GetMenuType()
		{
			return MenuType.Other;
		}

		public override string GetRefClassName()
		{
			return "LoadingManager";
		}

		public static LoadingManagerStyle Splash = new LoadingManagerStyle("Splash.png", InfosType.Image, "Image afficher en fond lors du chargement, doit obligatoirement être nommé Splash");

		public static LoadingManagerStyle LogoLoading = new LoadingManagerStyle("LoadingLogo.png", InfosType.Image, "Image afficher comme Logo lors du chargemnet, doit obligatoirment être nommé LoadingLogo.png");
	}
