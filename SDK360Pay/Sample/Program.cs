namespace SDK360Pay.Sample
{
    /// <summary>
    /// Starts the library's own integration sample.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            SdkTest.Do();
        }
    }
}
