/// <summary>
/// 构件模板表中一行的备份值，家具控制器据此决定编辑项
/// </summary>
public class HouseComponentBackupVo
{
    /// <summary>
    /// 俯视类（吊装）构件，可编辑离地距离
    /// </summary>
    public bool Is_Top;

    /// <summary>
    /// Lets a template row stand where a backup is expected. A null row converts to null, and only
    /// Is_Top is carried over.
    /// </summary>
    public static implicit operator HouseComponentBackupVo(table.SampleDefine sample)
    {
        return sample == null ? null : new HouseComponentBackupVo { Is_Top = sample.Is_Top };
    }
}
