/*
 * Mutable static tuning numbers: thread bounds of 2 and 4, plus two edge thresholds.
 */
namespace VcrApp.Code.Configs
{
    public static class LoadingQueueConfig {
        public static int CommitingEdge = 50;
        public static int ThreadsMin  = 2;
        public static int ThreadsMax  = 4;
        public static int ThreadsAddingEdge  = 1000;
    }
}
