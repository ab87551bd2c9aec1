/*
 * Tests that the first use of ServiceLocator.instance builds a "Singletons" object carrying the
 * lifestyle manager, the locator and the EntryManager. Resolve hands back one instance per type
 * and builds it again once that object is destroyed. A type that is neither bound nor a
 * MonoBehaviour throws ResolutionException, and log4net output is checked to reach the console.
 */
using DALVERO.Core;
using UnityEngine;
using Xunit;

public class ServiceLocatorTests
{
    public ServiceLocatorTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void FirstUseBootsTheSingletonsAndResolvesOneInstancePerType()
    {
        // ConsoleCapture collects what is written to the console, so the logged line can be looked
        // for.
        using (var console = new ConsoleCapture())
        {
            var locator = ServiceLocator.instance;

            var singletons = GameObject.Find("Singletons");
            Assert.NotNull(singletons.GetComponent<MonoBehaviourLifestyleManager>());
            Assert.Same(locator, singletons.GetComponent<ServiceLocator>());
            Assert.Same(EntryManager.instance, singletons.GetComponent<EntryManager>());
            Assert.Same(locator.Resolve<EntryManager>(), locator.Resolve<EntryManager>());

            log4net.LogManager.GetLogger(typeof(ServiceLocatorTests)).Info("logging reaches the console");
            Assert.Contains("ServiceLocatorTests: logging reaches the console", console.Text);
        }
    }

    [Fact]
    public void AServiceDestroyedWithItsSceneIsMadeAgain()
    {
        var first = ServiceLocator.instance.Resolve<EntryManager>();
        // DestroyImmediate removes the object at once rather than at the end of the frame, so the
        // next Resolve already finds it gone.
        Object.DestroyImmediate(GameObject.Find("Singletons"));

        var second = ServiceLocator.instance.Resolve<EntryManager>();

        // Unity's == reports a destroyed object as null.
        Assert.True(first == null);
        Assert.NotNull(second);
        // The rebuilt EntryManager still serves entries, here the one with id 1001.
        Assert.NotNull(EntryManager.instance.Get<LocalizedStringEntry>(new DALVERO.SharedCore.ManagedEntryRef(1001, null)));
    }

    [Fact]
    public void ATypeThatIsNeitherBoundNorAMonoBehaviourIsNotResolved()
    {
        Assert.Throws<ResolutionException>(() => ServiceLocator.instance.Resolve(typeof(ResourceList)));
    }
}
