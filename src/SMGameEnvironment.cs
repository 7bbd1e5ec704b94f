/// <summary>
/// Lazily builds a static environment on first access to Instance; its constructor loads the
/// "DemoConfig" active configuration into a scene manager and attaches level progress keyed by that
/// configuration's name.
/// </summary>
public class SMGameEnvironment {

    private static SMGameEnvironment instance;
    private SMSceneManager sceneManager;
    
    public SMGameEnvironment() {
        sceneManager = new SMSceneManager(SMSceneConfigurationLoader.LoadActiveConfiguration("DemoConfig"));
        sceneManager.LevelProgress = new SMLevelProgress(sceneManager.ConfigurationName);
    }

    public static SMGameEnvironment Instance {
        get {
            if(instance==null)
                instance = new SMGameEnvironment();

            return instance;
        }
    }

    public SMSceneManager SceneManager {
        get {
            return sceneManager;
        }
    }
}
