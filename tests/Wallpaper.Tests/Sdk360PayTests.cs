using System;
using SDK360Pay.Models;
using Xunit;

namespace Wallpaper.Tests
{
    public class Sdk360PayTests
    {
        [Fact]
        public void UserIdKeepsFortyCharactersAndRefusesMore()
        {
            var request = new Sdk360OrderRequest { UserId = new string('u', 40) };
            Assert.Equal(40, request.UserId.Length);
            Assert.Throws<ArgumentOutOfRangeException>(() => request.UserId = new string('u', 41));
            Assert.Equal(new string('u', 40), request.UserId);
        }
    }
}
