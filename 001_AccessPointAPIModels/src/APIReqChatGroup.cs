using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
}
