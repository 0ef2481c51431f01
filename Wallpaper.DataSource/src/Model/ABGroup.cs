/*
 * Shapes for A/B test settings: a list of tests, each with its groups, publish platforms, an int
 * open flag and a weight for each group.
 */
namespace Wallpaper.DataSource.Model
{
    public class ABGroup
    {
        public ABGroupDetail[] ABGroups { get; set; }
    }

    public class ABGroupDetail
    {
        public string ABTestName { get; set; }

        public string[] ABGroups { get; set; }

        public string[] PublishPlatform { get; set; }

        public int IsOpen { get; set; }

        public GroupWeight[] Weights { get; set; }
    }

    public class GroupWeight
    {
        public string ABGroupName { get; set; }

        public double Weight { get; set; }
    }
}
