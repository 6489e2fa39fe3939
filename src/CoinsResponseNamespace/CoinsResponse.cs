/*
 * Serializable classes mirroring a coins JSON payload: a wrapper holding status, message and an
 * array of coin records, with latitude and longitude kept as strings.
 */
using System;
namespace CoinsResponseNamespace
{
    [System.Serializable]
    public class CoinsResponse
    {
        public Response response; 
    }

    [System.Serializable]
    public class Response
    {
        public int status;

        public string message;

        public Data[] data;
    }

    [System.Serializable]
    public class Data
    {
        public int id;

        public string title;

        public string latitude;

        public string longitude;     
    }
}
