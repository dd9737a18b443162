/*
 * Property bags: text holds one content string; atText holds mobile numbers and an all-flag.
 */
using System;
using System.Collections.Generic;

namespace PririVio.Utils
{
    public class text
    {
        public string content { get; set; }
    }

    public class atText
    {
        public List<string> atMobiles { get; set; }
        public Boolean isAtAll { get; set; }
    }
}
