 /*
  * Reads and writes an Employee table through an Entity Framework context whose model comes from
  * the named connection string rather than from code. The controller serves a page, returns all
  * employees as JSON, shows a blank or loaded form for create and edit, and takes posted saves and
  * deletes that answer with JSON messages. Each action opens its own context and disposes of it
  * before it returns.
  */
 using System;
 using System.Collections.Generic;
 using System.ComponentModel.DataAnnotations;
 using System.Linq;
 using System.Web;
 using System.Web.Mvc;
 using System.Data.Entity;
 using System.Data.Entity.Infrastructure;
 using ASP.NetMVCCrudApp.Models;
 
 namespace ASP.NetMVCCrudApp.Models
 {
     public class MVCCrudDBEntities : DbContext
     {
         public MVCCrudDBEntities()
             : base("name=MVCCrudDBEntities")
         {
         }
     
         protected override void OnModelCreating(DbModelBuilder modelBuilder)
         {
             // Building the model from these classes is refused, so the mapping must come from the
             // metadata in the named connection string.
             throw new UnintentionalCodeFirstException();
         }
     
         public virtual DbSet<Employee> Employees { get; set; }
     }
 }
 
 namespace ASP.NetMVCCrudApp.Models
 {
     public class Employee
     {
         public int EmployeeID { get; set; }
 
         /// <summary>
         /// Model binding records this message as a validation error when the posted value is
         /// empty.
         /// </summary>
         [Required(ErrorMessage = "This field is mandatory")]
         public string Name { get; set; }
 
         [Required(ErrorMessage = "This field is mandatory")]
         public string Position { get; set; }
         public string Office { get; set; }
         /// <summary>
         /// Nullable so that a missing age or salary binds and stores as null rather than zero.
         /// </summary>
         public Nullable<int> Age { get; set; }
         public Nullable<int> Salary { get; set; }    
     }
 }
 
 namespace ASP.NetMVCCrudApp.Controllers
 {
     public class EmployeeController : Controller
     {
         public ActionResult Index()
         {
             return View();
         }
 
         public ActionResult GetData()
         {
             // ToList runs the query while the context is still open, so the JSON result
             // serializes in-memory objects after disposal.
             using (MVCCrudDBEntities dbModel = new MVCCrudDBEntities())
             {
                 // Retrieve records from Employee table and convert them into List
                 List<Employee> employeeList = dbModel.Employees.ToList();
 
                 // Returns the records in JSON format
                 return Json(new { data = employeeList }, JsonRequestBehavior.AllowGet);
             }
         }
 
         [HttpGet]
         public ActionResult InsertOrUpdate(int id = 0)
         {
             // id defaults to 0 when the request gives none, so a request without an id gets a
             // blank form and id 5 loads employee 5.
             if (id == 0)
             {
                 return View(new Employee());
             }
             else
             {
                 using (MVCCrudDBEntities dbModel = new MVCCrudDBEntities())
                 {
                     // FirstOrDefault gives null when no row matches, and the view then receives a
                     // null model.
                     return View(dbModel.Employees.Where(x => x.EmployeeID == id).FirstOrDefault());
                 }
             }
         }
 
         [HttpPost]
         public ActionResult InsertOrUpdate(Employee employee)
         {
             using (MVCCrudDBEntities dbModel = new MVCCrudDBEntities())
             {
                 // An ID of 0 marks a record from the blank form, and any other ID is treated as
                 // an existing row.
                 if (employee.EmployeeID == 0)  // Insert
                 {
                     dbModel.Employees.Add(employee);
                     dbModel.SaveChanges();
                     return Json(new { success = true, message = "Saved Employee" }, JsonRequestBehavior.AllowGet);
                 }
                 else      // Update
                 {
                     // Marking the detached object Modified attaches it and writes every column
                     // from the posted values.
                     dbModel.Entry(employee).State = System.Data.Entity.EntityState.Modified;
                     dbModel.SaveChanges();
                     return Json(new { success = true, message = "Updated Employee" }, JsonRequestBehavior.AllowGet);
                 }
             }
 
         }
 
         [HttpPost]
         public ActionResult Delete(int id)
         {
             using (MVCCrudDBEntities dbModel = new MVCCrudDBEntities())
             {
                 // The row is loaded first because Remove works on an entity tracked by this same
                 // context.
                 Employee employee = dbModel.Employees.Where(x => x.EmployeeID == id).FirstOrDefault();
                 dbModel.Employees.Remove(employee);
                 dbModel.SaveChanges();
                 return Json(new { success = true, message = "Deleted Employee" }, JsonRequestBehavior.AllowGet);
             }
         }
     }
 }
