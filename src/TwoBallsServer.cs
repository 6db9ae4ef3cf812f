/*
 * Adds game-specific setup to the shared server class. It registers the settings, level and
 * palette object types under their type keys, sets the auth game id for new players, and opens the
 * force-upgrade popup after the base class handles an available update. Instance returns the typed
 * singleton.
 */
using Core.Utils;
using Kanga;
using TwoBallsServerObject;
using UI.Popups;

public class TwoBallsServer : Server
{
    public static TwoBallsServer Instance
    {
        get
        {
            return GetTypedInstance<TwoBallsServer>();
        }
    }
    
    protected override bool IsProjectVersion()
    {
        return true;
    }
    
    public override void RegisterServerObjects()
    {
        base.RegisterServerObjects();

        new ServerObjectDocument();

        // The string keys are the type names the factory matches when it builds these objects.
        ServerObjectFactory.RegisterType<TwoBallsGameSettings>("game");
        ServerObjectFactory.RegisterType<TwoBallsServerObject.Level>("twoballs_level");
        ServerObjectFactory.RegisterType<Palette>("palette");
    }

    override protected void NewAuthPlayer()
    {
        base.NewAuthPlayer();

        AuthDetails.authGameId = "twoballs";
    }

    override protected void ProcessUpdateAvailable()
    {
        base.ProcessUpdateAvailable();
        PopupBase.ShowPopup<PopupForceUpgrade>("Prefabs/Popups/ForceUpgradePopup");
    }
}
