/*
 * One log entry, with its row ID, a LogID, a time and a message.
 */
namespace Leader.Entity;

public class Log
{
    public long ID { get; set; }
    public string LogID { get; set; }
    public DateTime Time { get; set; }
    public string Message { get; set; }
}
