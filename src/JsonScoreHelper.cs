/*
 * Turns a score service's JSON reply into a list of score entries. GetScores parses the text and
 * reads the response envelope through ToGenericEvenArgs: the success flag, message, optional info
 * and a payload array. Only when the success flag is true does it map each payload element into a
 * RenvoNixScoreDetail. Both mapping helpers copy a field only if its key is present, so absent
 * keys leave defaults such as zero, null or an empty Guid.
 */
using System;
using System.Collections.Generic;

public class RenvoNixScoreDetail
{
    public DateTime CreatedDate { get; set; }
    public Guid GameId { get; set; }
    public String Name { get; set; }
    public String UserId { get; set; }
    public int ScoreId { get; set; }
    public int Score { get; set; }
    public int Order { get; set; }
}

public class GenericEventArgs<T> : EventArgs
{
    internal GenericEventArgs(T objectValue, bool isSucces, String message, int optionalInfo)
    {
        ObjectValue = objectValue;
        IsSuccess = isSucces;
        Message = message;
        OptionalInfo = optionalInfo;
    }

    public GenericEventArgs(){}

    public T ObjectValue { get; set; }
    public bool IsSuccess { get; set; }
    public String Message { get; set; }
    public int OptionalInfo { get; set; }

}

public class JsonScoreHelper
{
    public static List<RenvoNixScoreDetail> GetScores(string response)
    {
        List<RenvoNixScoreDetail> result = new List<RenvoNixScoreDetail>();
        var obj = new JSONObject(response, -2, false, false);
        var genericEvent = ToGenericEvenArgs(obj);
        // A reply whose IsSuccess key is missing or false yields an empty list, because IsSuccess
        // keeps its default of false in that case.
        if (genericEvent.IsSuccess)
        {
            for (int i = 0; i < genericEvent.ObjectValue.Count; i++)
            {
                var scoreDetail = ToRenvoNixScoreDetail(genericEvent.ObjectValue[i]);
                result.Add(scoreDetail);
            }
        }
        return result;
    }

    private static GenericEventArgs<JSONObject> ToGenericEvenArgs(JSONObject obj)
    {
        GenericEventArgs<JSONObject> result = new GenericEventArgs<JSONObject>();
        if (obj["ResponseValue"])
        {
            result.ObjectValue = obj["ResponseValue"];
        }
        if (obj["IsSuccess"])
        {
            result.IsSuccess = obj["IsSuccess"].b;
        }
        if (obj["Message"])
        {
            result.Message = obj["Message"].str;
        }
        if (obj["OptionalInfo"])
        {
            // Numbers arrive as float and the cast truncates toward zero, so 7.9 becomes 7.
            result.OptionalInfo = (int)obj["OptionalInfo"].f;
        }

        return result;
    }

    private static RenvoNixScoreDetail ToRenvoNixScoreDetail(JSONObject obj)
    {
        RenvoNixScoreDetail result = new RenvoNixScoreDetail();
        if (obj["GameId"])
        {
            // The Guid constructor throws on a string it cannot parse, and that exception
            // propagates out of GetScores.
            result.GameId = new Guid(obj["GameId"].str);
        }
        if (obj["Name"])
        {
            result.Name = obj["Name"].str;
        }
        if (obj["UserId"])
        {
            result.UserId = obj["UserId"].str;
        }
        if (obj["ScoreId"])
        {
            result.ScoreId = (int)obj["ScoreId"].f;
        }
        if (obj["Score"])
        {
            result.Score = (int)obj["Score"].f;
        }
        if (obj["Order"])
        {
            result.Order = (int)obj["Order"].f;
        }

        return result;
    }

}
