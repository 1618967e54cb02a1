/*
 * Pairs a notice id with the date and time it was shown.
 */
using System;
using UnityEngine;

public class NoticeData
{
    public NoticeData(String noticeId, DateTime shownDate)
    {
        this.noticeId = noticeId;
        this.shownDate = shownDate;
    }
    public String noticeId;
    public DateTime shownDate;
}
